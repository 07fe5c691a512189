/*
 * Keeps the saved header grids plus a trailing add-new entry, reading them from the templates file
 * when constructed and rewriting the file after every change to the collection. Load keeps only
 * the Grid entries it reads, and each is copied so it binds to the given document. Save writes
 * only Grid entries, so the add-new item is never stored. Errors on either side are logged, not
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using NetUtility;
using WPFApplication.Template;

namespace WPFApplication.ViewModel.Reporting
{
    /// <summary>
    /// The saved header templates, followed by one "add new" placeholder that is always last. The
    /// templates are read from App.ReportingTemplatesURI and written back whenever the list
    /// changes.
    /// </summary>
    public class Templates
    {
        public static readonly string AddNewString = "Add New Template...";

        private static readonly Logger Log = new Logger(typeof(Templates));
        /// <summary>
        /// The serializer needs these types to read and write the derived items inside a
        /// List&lt;Item&gt;. Any new item type that can appear in a template must be listed here.
        /// </summary>
        private static readonly Type[] KnownTypes = { typeof(Grid), typeof(Group), typeof(Text), typeof(Item) };
        private readonly ObservableCollection<Item> items = new ObservableCollection<Item>();

        public Templates(IDocument document)
        {
            foreach (Grid grid in Load())
            {
                items.Add(new Grid(grid, document));
            }
            // This is added last and before the handler is attached, so building the list triggers
            // no Save.
            items.Add(new Item(AddNewString, typeof(Item).Name, new BorderProperty()));
            // Any add, remove, move or replace rewrites the whole file. Edits inside an item raise
            // no CollectionChanged, so they are not saved by this handler.
            items.CollectionChanged += (sender, e) => Save();
        }

        public ObservableCollection<Item> Items { get { return items; } }

        public IList<string> GetNames()
        {
            return items.Select(item => item.Name).ToList();
        }

        /// <summary>
        /// A missing or unreadable file gives no templates; the failure is logged.
        /// </summary>
        private static IEnumerable<Grid> Load()
        {
            try
            {
                if (File.Exists(App.ReportingTemplatesURI))
                {
                    using (FileStream stream = File.OpenRead(App.ReportingTemplatesURI))
                    {
                        // ToList runs before the stream is closed, so the whole file is read while
                        // it is still open. Entries that are not Grid are dropped.
                        return ((List<Item>)new DataContractSerializer(typeof(List<Item>), KnownTypes).ReadObject(stream)).OfType<Grid>().ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
            return new List<Grid>();
        }

        private void Save()
        {
            try
            {
                using (FileStream stream = File.Create(App.ReportingTemplatesURI))
                {
                    new DataContractSerializer(typeof(List<Item>), KnownTypes).WriteObject(stream, items.OfType<Grid>().Cast<Item>().ToList());
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
        }
    }
}
