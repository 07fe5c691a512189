using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using WPFApplication.Template;
using WPFApplication.ViewModel.Reporting;

namespace WPFApplication.ViewModel
{
    /// <summary>
    /// Base of every report item: a name, the key of the data template that shows it and its
    /// border settings. The document is not serialized; a copy made with a document binds it.
    /// </summary>
    [DataContract(Name = "Item", Namespace = App.GalbeNorNameSpace)]
    public class Item : INotifyPropertyChanged
    {
        [DataMember]
        private string name;
        [DataMember]
        private string dataTemplateKey;
        [DataMember]
        private BorderProperty borderProperty;
        private double renderHeight;
        protected IDocument document;

        public Item(string name, string dataTemplateKey, BorderProperty borderProperty)
        {
            this.name = name;
            this.dataTemplateKey = dataTemplateKey;
            this.borderProperty = borderProperty;
        }
        public Item(Item item, IDocument document) : this(item.name, item.dataTemplateKey, item.borderProperty)
        {
            this.document = document;
        }
        public Item(IDocument document, string dataTemplateKey) : this(document, dataTemplateKey, new BorderProperty())
        {
        }
        public Item(IDocument document, string dataTemplateKey, BorderProperty borderProperty) :
            this(string.Empty, dataTemplateKey, borderProperty)
        {
            this.document = document;
        }
        /// <summary>
        /// The plain item a page uses as its filler.
        /// </summary>
        public Item(IDocument document, BorderProperty borderProperty) : this(document, typeof(Item).Name, borderProperty)
        {
        }

        public IDocument Document
        {
            get { return document; }
            set { document = value; }
        }

        public virtual string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged("Name");
            }
        }

        public string DataTemplateKey { get { return dataTemplateKey; } }

        public BorderProperty BorderProperty
        {
            get { return borderProperty; }
            set
            {
                borderProperty = value;
                RaisePropertyChanged("BorderProperty");
            }
        }

        public virtual bool Visible { get { return true; } }

        /// <summary>
        /// The height last measured by SetRenderHeight.
        /// </summary>
        public virtual double RenderHeight { get { return renderHeight; } }

        /// <summary>
        /// Measures the item under its own data template at the page's content width.
        /// </summary>
        public void SetRenderHeight()
        {
            renderHeight = NetUtility.Windows.FrameworkElement.GetDesiredHeight(this,
                NetUtility.Windows.FrameworkElement.GetDataTemplate(DataTemplateKey), document.PageContentWidth);
        }

        /// <summary>
        /// Raises a change of every property, so all bindings read the item again.
        /// </summary>
        public virtual void Update()
        {
            RaisePropertyChanged(string.Empty);
        }

        public void Update(IList<string> propertyNames)
        {
            foreach (string propertyName in propertyNames)
            {
                RaisePropertyChanged(propertyName);
            }
        }

        #region Page content
        /// <summary>
        /// An item is page content in the page's Instructions group; items kept in another group
        /// override these.
        /// </summary>
        public virtual void AddTo(Page page)
        {
            page.Instructions.Items.Add(this);
        }

        public virtual void InsertTo(Page page, int index)
        {
            page.Instructions.Items.Insert(index, this);
        }

        public virtual void RemoveFrom(Page page)
        {
            page.Instructions.Items.Remove(this);
        }
        #endregion

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
