/*
 * Models one printable report page as a Group with six fixed child slots: schematics, a header
 * group holding the page number, instructions, camera snapshots, points view snapshots and a
 * filler item. Pagination measures a page through RenderHeight, asks it for overflow with
 * GetExcessContent, and moves items between pages with RemoveContents, InsertContents and
 * AddContents. Most content changes then queue an AvailableSpace property-change notification on
 * the current dispatcher. PagePresenter wraps a ContentPresenter as a DocumentPage and clears its
 * template and content when disposed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using NetUtility;
using WPFApplication.Template;

namespace WPFApplication.ViewModel.Reporting
{
    /// <summary>
    ///     DataTemplate is used to render the Page for printing and Preview. 
    ///     Object is localized for pagination process by instantiation a new instance based on the Page instance.
    /// </summary>
    [SuppressMessage("ReSharper", "VirtualMemberNeverOverriden.Global")]
    [SuppressMessage("ReSharper", "VirtualMemberCallInContructor")]
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
    public class Page : Group, IDisposable
    {
        /// <summary>
        /// Indices into Items; they hold only because Initialize adds the slots in exactly this
        /// order, so reordering either side breaks every slot property.
        /// </summary>
        private const int SchematicsId = 0;

        private const int ExtraId = 1;

        private const int InstructionsId = 2;

        private const int CameraSnapshotsId = 3;

        private const int PointsViewSnapshotsId = 4;

        private const int FillerId = 5;

        /// <summary>
        /// Number of fixed slots defined by the index constants above.
        /// </summary>
        private const uint ItemsCount = 6;

        /// <summary>
        /// Both templates are looked up once, when the type is first used, by their resource names.
        /// </summary>
        public static readonly DataTemplate PageDataTemplate = NetUtility.Windows.FrameworkElement.GetDataTemplate("Page");

        public static readonly DataTemplate PrintPageDataTemplate = NetUtility.Windows.FrameworkElement.GetDataTemplate("PrintPage");

        private static Logger Log = new Logger(typeof (Page));

        /// <summary>
        /// Guards DisposeResources so instructions are disposed once, whether cleanup comes from
        /// Dispose or from the finalizer.
        /// </summary>
        private bool disposed;

        public Page(IDocument document)
            : base(document, "Page")
        {
            disposed = false;
            Initialize(document);
        }

        /// <summary>
        /// Does not call Initialize, so the slot layout of the copy depends on what the base
        /// constructor does with the source page.
        /// </summary>
        public Page(Page page)
            : base(page, page.document)
        {
        }

        public void Dispose()
        {
            DisposeResources();
            // Cleanup has already run, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        ~Page()
        {
            // Fallback when Dispose was never called; the disposed flag stops a second pass.
            DisposeResources();
        }

        private void DisposeResources()
        {
            if (!disposed) {
                // Only items implementing IInstruction in the Instructions slot are disposed;
                // schematics and snapshots are left alone.
                foreach (IInstruction instruction in Instructions.Items.OfType<IInstruction>()) {
                    instruction.Dispose();
                }
                disposed = true;
            }
        }

        private void Initialize(IDocument document)
        {
            // Clearing first makes the slots start at index 0 so they line up with the index
            // constants.
            Items.Clear();
            Items.Add(new Group(document));  // Schematics.
            Group instructionsAndPageNumber = new Group(document);  // Instructions and Page Number.
            // Page Number
            Item pageNumber = new Item(document, "InstructionsHeaderClassic");
            // The page number's height is fixed right away, before the filler gap is computed
            // below.
            pageNumber.SetRenderHeight();
            instructionsAndPageNumber.Items.Add(pageNumber);
            Items.Add(instructionsAndPageNumber);
            Items.Add(new Group(document));  // Instructions.
            Items.Add(new Group(document));  // Camera Snapshots.
            Items.Add(new Group(document));  // Points View Snapshots.
            // Filler slot: a transparent one-pixel-wide border whose height is set below.
            Items.Add(new Item(document, new BorderProperty { Width = 1, Background = Brushes.Transparent, Visibility = Visibility.Visible }));

            // Adding a filler
            double gap = this.document.PageContentHeight - RenderHeight;
            // RenderHeight leaves out the header and filler slots, so the filler never counts
            // itself. Example: PageContentHeight 1000 and content 300 give a filler of 700;
            // content of 1200 gives -200, clamped to 0.
            Filler.BorderProperty.Height = gap > 0 ? gap : 0;
        }

        public Group Schematics { get { return (Group)Items[SchematicsId]; } }

        public Group Extra { get { return (Group)Items[ExtraId]; } }

        public Group Instructions { get { return (Group)Items[InstructionsId]; } }

        public Group CameraSnapshots { get { return (Group)Items[CameraSnapshotsId]; } }

        public Group PointsViewSnapshots { get { return (Group)Items[PointsViewSnapshotsId]; } }

        public Item Filler { get { return Items[FillerId]; } }

        /// <summary>
        /// One-based position in the document's page list; a page not in the list gets -1 + 1 = 0.
        /// </summary>
        public int PageNumber { get { return document.Pages.IndexOf(this) + 1; } }

        public int PrintPageNumber { get; set; }

        /// <summary>
        /// Schematics are not counted as content.
        /// </summary>
        public bool HasContent { get { return Instructions.Items.Count > 0 || CameraSnapshots.Items.Count > 0 || PointsViewSnapshots.Items.Count > 0; } }

        public Item FirstContent
        {
            // First() throws when all three groups are empty, so check HasContent before using
            // this or LastContent. The order is instructions, camera snapshots, points view
            // snapshots.
            get { return Instructions.Items.Concat(CameraSnapshots.Items).Concat(PointsViewSnapshots.Items).First(); }
        }

        public Item LastContent
        {
            get { return Instructions.Items.Concat(CameraSnapshots.Items).Concat(PointsViewSnapshots.Items).Last(); }
        }

        #region Height

        public override double RenderHeight { get { return GetRenderHeight(); } }

        /// <summary>
        /// Sums schematics, instructions and both snapshot groups; the header and filler slots are
        /// not included.
        /// </summary>
        private double GetRenderHeight()
        {
            double height = 0.0;

            foreach (Item i in Schematics.Items) {
                height += i.RenderHeight;
            }
            foreach (Item i in Instructions.Items) {
                height += i.RenderHeight;
            }
            foreach (Item i in CameraSnapshots.Items) {
                height += i.RenderHeight;
            }
            foreach (Item i in PointsViewSnapshots.Items) {
                height += i.RenderHeight;
            }
            return height;
        }

        #endregion

        #region Content

        public void AddCameraSnapshot(Item snapshot)
        {
            CameraSnapshots.Items.Add(snapshot);
            SendAvailableSpaceChangeNotification();
        }

        public void AddInstruction(Item instruction)
        {
            Instructions.Items.Add(instruction);
            SendAvailableSpaceChangeNotification();
        }

        public void RemoveTextInstructions()
        {
            // Matches are collected first and removed after the loop, so the collection is not
            // changed while it is enumerated.
            List<Item> textInstructions = new List<Item>();
            foreach (Item item in Instructions.Items) {
                try {
                    // An item that is not an IInstruction throws on this cast; the error is logged
                    // and the item is kept.
                    IInstruction instructionItem = (IInstruction)item;
                    if (instructionItem.ClassType == Managed.Metrology.Instruction_Class_Type.IC_TextInstruction) {
                        textInstructions.Add(item);
                    }
                }
                catch (Exception ex) {
                    Log.Error(ex.Message);
                }
            }
            foreach (Item item in textInstructions) {
                Instructions.Items.Remove(item);
            }
            SendAvailableSpaceChangeNotification();
        }

        public void RemoveTextPrompts()
        {
            List<Item> textPrompts = new List<Item>();
            foreach (Item item in Instructions.Items)
            {
                try
                {
                    IInstruction instructionItem = (IInstruction)item;
                    if (instructionItem.ClassType == Managed.Metrology.Instruction_Class_Type.IC_TextPrompt)
                    {
                        textPrompts.Add(item);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex.Message);
                }
            }
            foreach (Item item in textPrompts)
            {
                Instructions.Items.Remove(item);
            }
            SendAvailableSpaceChangeNotification();
        }

        /// <summary>
        /// Refreshes only the listed properties of the first item with a matching name; space is
        /// re-announced only when a match is found.
        /// </summary>
        public bool UpdateInstruction(string name)
        {
            foreach (Item item in Instructions.Items) {
                if (item.Name.Equals(name)) {
                    item.Update(new List<string> { "Status", "StatusIcon", "Properties", "HasDisplayableProperties", "BilateralTolerances", "Tolerances" });
                    SendAvailableSpaceChangeNotification();
                    return true;
                }
            }
            return false;
        }

        public void UpdateInstructions()
        {
            foreach (Item item in Instructions.Items) {
                item.Update();
            }
            SendAvailableSpaceChangeNotification();
        }

        /// <summary>
        /// Non-instruction items are skipped through the type test, unlike the casting loops above.
        /// </summary>
        public void UpdateTextInstructions()
        {
            foreach (Item item in Instructions.Items)
            {
                if (item is IInstruction)
                {
                    IInstruction instructionItem = (IInstruction)item;
                    if (instructionItem.ClassType == Managed.Metrology.Instruction_Class_Type.IC_TextInstruction || instructionItem.ClassType == Managed.Metrology.Instruction_Class_Type.IC_TextPrompt)
                    {
                        item.Update();
                    }
                }
            }
            SendAvailableSpaceChangeNotification();
        }

        /// <summary>
        /// Every matching item is refreshed, with no early return, and every feature item refreshes
        /// the names of all its referenced features whether or not its own name matched. No space
        /// notification is sent.
        /// </summary>
        public void UpdateInstructionName(string name)
        {
            foreach (Item item in Instructions.Items) {
                if (item.Name.Equals(name)) {
                    item.Update(new List<string> { "Name" });
                }
                // Features contained in a construction need to update their names if they change.
                if(item is IFeature) {
                    foreach (IFeature feature in ((IFeature)item).ReferencedFeatures) {
                        ((Item)feature).Update(new List<string> { "Name" });
                    }
                }
            }
        }

        /// <summary>
        /// Only the first match is refreshed and, unlike UpdateInstruction, no space notification
        /// follows.
        /// </summary>
        public bool UpdateSystemName(string name)
        {
            foreach(Item item in Instructions.Items) {
                if(item.Name.Equals(name)) {
                    item.Update(new List<string> { "SystemName" });
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The found item gets a full Update; the tuple always carries this page, even when the
        /// flag is false and the item is null.
        /// </summary>
        public Tuple<bool, Item, Page> FindInstruction(string name)
        {
            foreach (Item item in Instructions.Items) {
                if (item.Name.Equals(name)) {
                    item.Update();
                    return new Tuple<bool, Item, Page>(true, item, this);
                }
            }
            return new Tuple<bool, Item, Page>(false, null, this);
        }
        
        /// <summary>
        /// Picks items to move off the page, taking from the end: points view snapshots last to
        /// first, then camera snapshots, then instructions, until the height fits. Schematics stay
        /// in the height but are never picked. Example: limit 1000, height 1200, points view
        /// heights 150 then 100 gives 100 (1100), then 150 (950), then stop. The list is in removal
        /// order, last item first.
        /// </summary>
        public IList<Item> GetExcessContent()
        {
            List<Item> items = new List<Item> { };
            // A page with exactly one content item returns nothing, so an oversized single item
            // stays put rather than moving endlessly.
            if (PointsViewSnapshots.Items.Count + CameraSnapshots.Items.Count + Instructions.Items.Count == 1) {
                return items;
            }

            double height = GetRenderHeight();

            for (int i = PointsViewSnapshots.Items.Count - 1; i >= 0 && height > document.PageContentHeight; --i) {
                Item item = PointsViewSnapshots.Items[i];
                items.Add(item);
                height -= item.RenderHeight;
            }
            for (int i = CameraSnapshots.Items.Count - 1; i >= 0 && height > document.PageContentHeight; --i) {
                Item item = CameraSnapshots.Items[i];
                items.Add(item);
                height -= item.RenderHeight;
            }
            for (int i = Instructions.Items.Count - 1; i >= 0 && height > document.PageContentHeight; --i) {
                Item item = Instructions.Items[i];
                items.Add(item);
                height -= item.RenderHeight;
            }
            return items;
        }

        public void RemoveContent(Item item)
        {
            item.RemoveFrom(this);
            SendAvailableSpaceChangeNotification();
        }

        public void RemoveContents(IList<Item> items)
        {
            foreach (Item i in items) {
                i.RemoveFrom(this);
            }
            SendAvailableSpaceChangeNotification();
        }

        public void InsertContents(IList<Item> items)
        {
            foreach (Item i in items) {
                // Every item is given index 0; fed the last-first list from GetExcessContent, each
                // insert goes in front of the previous one and restores the original order.
                i.InsertTo(this, 0);
            }
            SendAvailableSpaceChangeNotification();
        }

        public void AddContents(IList<Item> items)
        {
            foreach (Item i in items) {
                i.AddTo(this);
            }
            SendAvailableSpaceChangeNotification();
        }

        /// <summary>
        /// Returns the longest leading run that fits, stopping at the first overflow even if later
        /// items are smaller. Example: limit 500 and heights 200, 250, 100 give 200, 450, then 550
        /// over the limit, so two items. Schematics are not counted.
        /// </summary>
        public IList<Item> GetContents(double maximumHeight)
        {
            List<Item> items = new List<Item> { };

            double height = 0.0;
            foreach (Item item in Instructions.Items.Concat(CameraSnapshots.Items).Concat(PointsViewSnapshots.Items)) {
                height += item.RenderHeight;
                if (height > maximumHeight) {
                    break;
                }
                items.Add(item);
            }
            return items;
        }

        #endregion

        /// <summary>
        /// Recomputes stored heights for movable content only; schematics keep their current
        /// heights.
        /// </summary>
        public void SetContentsRenderHeight()
        {
            foreach (Item item in Instructions.Items) {
                item.SetRenderHeight();
            }
            foreach (Item item in CameraSnapshots.Items) {
                item.SetRenderHeight();
            }
            foreach (Item item in PointsViewSnapshots.Items) {
                item.SetRenderHeight();
            }
        }

        public double AvailableSpace
        {
            get
            {
                double availableSpace = document.PageContentHeight - RenderHeight;
                // Overfull pages report 0 rather than a negative amount.
                return availableSpace >= 0 ? availableSpace : 0;
            }
        }
        
        /// <summary>
        /// Page-level Update only re-announces AvailableSpace.
        /// </summary>
        public override void Update()
        {
            SendAvailableSpaceChangeNotification();
        }

        /// <summary>
        /// Always returns true and sends no space notification, unlike the other add methods.
        /// </summary>
        public bool AddSchematic(Item schematic)
        {
            Schematics.Items.Add(schematic);
            return true;
        }

        public IList<IInstruction> GetInstructions()
        {
            List<IInstruction> instructions = new List<IInstruction> { };
            foreach (Item item in Instructions.Items) {
                if (item is IInstruction) {
                    instructions.Add((IInstruction)item);
                }
            }
            return instructions;
        }
        
        private void SendAvailableSpaceChangeNotification()
        {
            // Uses the dispatcher of the calling thread and queues the event at Input priority, so
            // it fires after the current work; each call queues its own event.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => RaisePropertyChanged("AvailableSpace")), DispatcherPriority.Input);
        }

        public IList<Item> GetSnapshots()
        {
            List<Item> snapshots = new List<Item>();
            // Camera snapshots come before points view snapshots in the result.
            foreach(var item in CameraSnapshots.Items) {
                snapshots.Add(item);
            }

            foreach(var item in PointsViewSnapshots.Items) {
                snapshots.Add(item);
            }
            
            return snapshots;
        }
    }

    public class PagePresenter : DocumentPage
    {
        private readonly ContentPresenter contentPresenter;
        
        public PagePresenter(ContentPresenter pagePresenter, Size size, Rect bleedBox, Rect contentBox)
            : base(pagePresenter, size, bleedBox, contentBox)
        {
            contentPresenter = pagePresenter;
        }

        /// <summary>
        /// Clearing the template and content after base disposal detaches the page object from the
        /// presenter.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            contentPresenter.ContentTemplate = null;
            contentPresenter.Content = null;
        }
    }
}
