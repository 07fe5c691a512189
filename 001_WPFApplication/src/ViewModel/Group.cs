using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using WPFApplication.Template;

namespace WPFApplication.ViewModel
{
    /// <summary>
    /// Base for items that hold child items; the child collection is serialized with the group.
    /// </summary>
    [DataContract(Name = "Group", Namespace = App.GalbeNorNameSpace)]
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
        /// The copy holds its own collection of children copied for the new document, so the
        /// source group and its children are left as they are. A child of a type other than
        /// these is the same object in both.
        /// </summary>
        public Group(Group group, IDocument document) : base(group, document)
        {
            items = new ObservableCollection<Item>();
            foreach (Item item in group.items)
            {
                items.Add(item is Text ? new Text((Text)item, document) : item is Grid ? new Grid((Grid)item, document) :
                    item is Group ? new Group((Group)item, document) : item.GetType() == typeof(Item) ? new Item(item, document) : item);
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
