using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace WPFApplication.ViewModel.Reporting
{
    /// <summary>
    /// The report's pages. Content is added to them by the document and flowed between them by the
    /// pagination pass, which keeps every page within the document's content height.
    /// </summary>
    public class Pages
    {
        private readonly IDocument document;
        private readonly ObservableCollection<Page> items;

        public Pages(IDocument document)
        {
            this.document = document;
            items = new ObservableCollection<Page> { new Page(document) };
        }

        public ObservableCollection<Page> Items { get { return items; } }

        public int IndexOf(Page page)
        {
            return items.IndexOf(page);
        }

        /// <summary>
        /// Queues a pagination pass on the calling thread's dispatcher; wait on the returned
        /// operation to use the pages once it has run.
        /// </summary>
        public DispatcherOperation RePaginate()
        {
            return Dispatcher.CurrentDispatcher.BeginInvoke(new Action(Paginate), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Each page in turn gives its excess to the next page, adding one when needed, or takes
        /// from the next page what fits in its space. A page never gives up its first item, and a
        /// page with nothing on it takes at least the next page's first item, so an item taller
        /// than a page stays on its own page. Empty trailing pages are then removed and every
        /// filler takes up its page's remaining space.
        /// </summary>
        private void Paginate()
        {
            for (int i = 0; i < items.Count; i++)
            {
                Page page = items[i];
                IList<Item> excess = page.GetExcessContent();
                if (page.HasContent)
                    excess.Remove(page.FirstContent);
                if (excess.Count > 0)
                {
                    if (i == items.Count - 1)
                        items.Add(new Page(document));
                    page.RemoveContents(excess);
                    items[i + 1].InsertContents(excess);
                }
                else if (i < items.Count - 1)
                {
                    Page nextPage = items[i + 1];
                    IList<Item> contents = nextPage.GetContents(page.AvailableSpace);
                    if (contents.Count == 0 && !page.HasContent && page.Schematics.Items.Count == 0 && nextPage.HasContent)
                        contents.Add(nextPage.FirstContent);
                    nextPage.RemoveContents(contents);
                    page.AddContents(contents);
                }
            }
            while (items.Count > 1 && !items[items.Count - 1].HasContent)
                items.RemoveAt(items.Count - 1);
            foreach (Page page in items)
                page.Filler.BorderProperty.Height = page.AvailableSpace;
        }

        /// <summary>
        /// The page, numbered for print, laid out under the print template at the document's page
        /// size.
        /// </summary>
        public PagePresenter GetPage(int pageNumber)
        {
            Page page = items[pageNumber];
            page.PrintPageNumber = pageNumber + 1;
            Size size = new Size(document.PageWidth, document.PageHeight);
            ContentPresenter contentPresenter = new ContentPresenter
            {
                Content = page,
                ContentTemplate = Page.PrintPageDataTemplate
            };
            contentPresenter.Measure(size);
            contentPresenter.Arrange(new Rect(size));
            contentPresenter.UpdateLayout();
            return new PagePresenter(contentPresenter, size, new Rect(size), new Rect(size));
        }

        public void RemoveTextInstructions()
        {
            foreach (Page page in items)
                page.RemoveTextInstructions();
            RePaginate();
        }

        public void RemoveTextPrompts()
        {
            foreach (Page page in items)
                page.RemoveTextPrompts();
            RePaginate();
        }

        /// <summary>
        /// Puts the document's schematic at the top of the first page and lets the content below
        /// flow on.
        /// </summary>
        public void MoveItemsDown()
        {
            items[0].AddSchematic(document.Schematic);
            RePaginate();
        }

        public void MoveItemsUp()
        {
            items[0].Schematics.Items.Remove(document.Schematic);
            RePaginate();
        }
    }
}
