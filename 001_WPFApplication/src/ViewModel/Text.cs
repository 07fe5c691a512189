using WPFApplication.Template;
using WPFApplication.View;
using static CynoTia.Utility.Managed;
using NetUtility;
using System.Windows;
using System.Runtime.Serialization;
using DSMetrology = Managed.Metrology;

namespace WPFApplication.ViewModel
{
    /// <summary>
    /// The text item.
    /// </summary>
    [DataContract(Name = "Text", Namespace = App.GalbeNorNameSpace)]
    class Text : Item
    {
        /// <summary>
        /// Gets and sets the item.
        /// </summary>
        [DataMember]
        private string item;

        /// <summary>
        /// Gets the text block property.
        /// </summary>
        [DataMember]
        private TextBlockProperty textBlockProperty; // Read Only - only needs DataMember for deserialization

        /// <summary>
        /// Initializes a new instance of the <see cref="Text" /> class.
        /// </summary>
        /// <param name="dataTemplateKey">The data template key.</param>
        /// <param name="borderProperty">The border property.</param>
        /// <param name="item">The item.</param>
        /// <param name="textBlockProperty">The text block property.</param>
        public Text(string dataTemplateKey, BorderProperty borderProperty, string item, TextBlockProperty textBlockProperty)
            : base(string.Empty, dataTemplateKey, borderProperty)
        {
            this.item = item;
            this.textBlockProperty = textBlockProperty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Text" /> class.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="document">The document.</param>
        public Text(Text text, IDocument document)
            : base(text, document)
        {
            this.item = text.item;
            // The reference to the text block property is shared with the source item, not copied.
            this.textBlockProperty = text.textBlockProperty;
        }
        
        /// <summary>
        /// Initializes a new instance of the WPFApplication.ViewModel.Text class.
        /// </summary>
        public Text(IDocument document)
            : base(document, typeof(Text).Name)
        {
            item = string.Empty;
            // A new item starts with empty text and a default text block property.
            this.textBlockProperty = new TextBlockProperty();
        }
        
        /// <summary>
        /// Initializes a new instance of the WPFApplication.ViewModel.Text class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="dataTemplateKey">The data template key.</param>
        /// <param name="borderProperty">The border property.</param>
        /// <param name="item">The item.</param>
        /// <param name="textBlockProperty">The text block property.</param>
        public Text(IDocument document, string dataTemplateKey, BorderProperty borderProperty, string item, TextBlockProperty textBlockProperty)
            : base(document, dataTemplateKey, borderProperty)
        {
            this.item = item;
            this.textBlockProperty = textBlockProperty;
        }

        /// <summary>
        /// Gets and sets the item.
        /// </summary>
        public string Item
        {
            get
            {
                return item;
            }
            set
            {
                item = value;
                // The event is raised even when the value is unchanged.
                RaisePropertyChanged("Item");
            }
        }

        /// <summary>
        /// Updates the item.
        /// </summary>
        public override void Update()
        {
            // Raising the event alone makes bindings read Item again and re-run their converters,
            // for example after the document's units change.
            RaisePropertyChanged("Item");
        }
        
        /// <summary>
        /// Gets the text block property.
        /// </summary>
        public TextBlockProperty TextBlockProperty
        {
            get
            {
                // There is no setter, so the property is set only by the constructors or by
                // deserialization of the DataMember field.
                return textBlockProperty;
            }
        }
    }
}
