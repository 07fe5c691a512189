using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using WPFApplication.Template;

namespace WPFApplication.ViewModel
{
    /// <summary>
    /// Base for items that hold child items; the child collection is serialized with the group.
    /// </summary>
    [DataContract(Name = "Group", Namespace = "https://www.galbenor.com")]
    public class Group : Item
    {
        [DataMember]
        protected ObservableCollection<Item> items;
        public Group(string name, string dataTemplateKey, BorderProperty borderProperty) :
            base(name, dataTemplateKey, borderProperty)
        {
            items = new ObservableCollection<Item>();
        }
        /// <summary>
        /// The copy shares the source group's collection rather than cloning it, and re-points
        /// every child at the new document, so the source group's children change document too.
        /// </summary>
        public Group(Group group, IDocument document) : base(group, document)
        {
            items = group.items;
            foreach (Item item in items)
            {
                item.Document = document;
            }
        }
        public Group(IDocument document) : base(document, typeof(Group).Name)
        {
            items = new ObservableCollection<Item>();
        }
        public Group(IDocument document, string dataTemplateKey) : base(document, dataTemplateKey)
        {
            items = new ObservableCollection<Item>();
        }
        public Group(IDocument document, string dataTemplateKey, BorderProperty borderProperty) :
            base(document, dataTemplateKey, borderProperty)
        {
            items = new ObservableCollection<Item>();
        }
        public ObservableCollection<Item> Items { get { return items; } }
    }
}
