/*
 * A WinForms panel that edits one side of the selected building as a tree: each top-level node
 * holds a bay, and its children hold that bay's framed openings and, for end-wall bays, at most
 * one wide opening. The constructor and the selected-building event call UpdateControl, which
 * moves every model event subscription to the current building and wall and then rebuilds the
 * tree. Collection events on bays and openings lead back to SynchronizeBayNodes, which matches
 * nodes to model objects by position. Toolbar handlers change the model directly and rely on those
 * events to update the tree. Bay inserts are first tried and validated on a cloned building before
 * the real wall is touched.
 */
using ALTENOR.Data;
using ALTENOR.Forms;
using ALTENOR.Forms.Tooltips;
using ALTENOR.Presentation;
using ALTENOR.Properties;
using ALTENOR.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WW.Collections.Generic;
namespace ALTENOR
{
    /// <summary>
    /// Holds the side it edits for its whole life and works on the building and wall that
    /// jobPresentation currently selects.
    /// </summary>
    public class WallControl : UserControl
    {
        private IContainer components;
        private ControlTreeView wallItemsTreeView;
        private JobPresentation jobPresentation;
        /// <summary>
        /// Set only in the constructor, so handlers can assume the wall kind never changes: Front
        /// and Rear mean a side wall driven by roof bays, any other side an end wall.
        /// </summary>
        private Side side;
        /// <summary>
        /// The building and wall whose events are currently subscribed; UpdateControl replaces both
        /// together and needs the old values to unsubscribe from them.
        /// </summary>
        private Building building;
        private Wall wall;
        /// <summary>
        /// True between a bay-creation Started and Ended event, so single add, remove and set
        /// events skip their tree rebuild and the Ended handler rebuilds once.
        /// </summary>
        private bool ignoreBayEvents;
        /// <summary>
        /// Same batching as ignoreBayEvents, but for framed-opening and wide-opening changes during
        /// a framed-opening reorganization.
        /// </summary>
        private bool ignoreFramedOpeningEvents;
        private UserServerData userServerData;
        private ToolStrip toolStrip;
        private ToolStripButton deleteToolStripButton;
        private ToolStripSplitButton insertBayToolStripSplitButton;
        private ToolStripMenuItem insertBayLeftToolStripMenuItem;
        private ToolStripMenuItem insertBayRightToolStripMenuItem;
        private ToolStripSplitButton insertFramedOpeningToolStripSplitButton;
        private ToolStripMenuItem insertFramedOpeningLeftToolStripMenuItem;
        private ToolStripMenuItem insertFramedOpeningRightToolStripMenuItem;
        private ToolStripButton addWideOpeningToolStripMenuItem;
        private ToolStripComboBox buildingSideToolStripComboBox;
        private ToolStripSplitButton insertWindowOpeningToolStripSplitButton;
        private ToolStripMenuItem insertWindowOpeningLeftToolStripMenuItem;
        private ToolStripMenuItem insertWindowOpeningRightToolStripMenuItem;
        private ToolStripButton helpToolStripButton;
        private Panel panel;
        /// <summary>
        /// The single open help popup, or null; CloseTooltip disposes it before a new one replaces
        /// it.
        /// </summary>
        private Popup tooltip;

        /// <summary>
        /// The combo box handler is attached before SelectedIndex is set to 0, so that assignment
        /// pushes the first listed side into jobPresentation. UpdateControl then runs with building
        /// and wall still null, so only the subscribe half of it takes effect.
        /// </summary>
        public WallControl(JobPresentation jobPresentation, UserServerData userServerData, Side side)
        {
            this.InitializeComponent();
            this.toolStrip.Renderer = new ToolStripProfessionalRenderer(new TanColorTable());
            this.jobPresentation = jobPresentation;
            this.userServerData = userServerData;
            this.side = side;
            this.buildingSideToolStripComboBox.Items.AddRange(FormUtil.GetEnumDescriptions<Side>());
            this.buildingSideToolStripComboBox.SelectedIndexChanged += new EventHandler(this.buildingSideComboBox_SelectedIndexChanged);
            this.buildingSideToolStripComboBox.SelectedIndex = 0;
            jobPresentation.SelectedBuildingChanged += new EventHandler(this.jobPresentation_SelectedBuildingChanged);
            jobPresentation.JobStatusChanged += new EventHandler(this.jobPresentation_JobStatusChanged);
            jobPresentation.SelectedBuildingSideChanged += new EventHandler(this.jobPresentation_SelectedBuildingSideChanged);
            this.UpdateControl();
        }

        /// <summary>
        /// Returns null when no top-level node shows this bay.
        /// </summary>
        public BayControl GetBayControlWithBay(Bay bay)
        {
            ControlTreeNode nodeWithBay = this.GetNodeWithBay(bay);
            BayControl bayControl = null;
            if (nodeWithBay != null)
                bayControl = (BayControl)nodeWithBay.Control;
            return bayControl;
        }

        /// <summary>
        /// Returns null when no bay node has a child showing this opening; only direct children of
        /// bay nodes are searched.
        /// </summary>
        public FramedOpeningControl GetFramedOpeningControlWithFramedOpening(FramedOpening opening)
        {
            ControlTreeNode nodeWithFramedOpening = this.GetNodeWithFramedOpening(opening);
            FramedOpeningControl framedOpeningControl = null;
            if (nodeWithFramedOpening != null)
                framedOpeningControl = (FramedOpeningControl)nodeWithFramedOpening.Control;
            return framedOpeningControl;
        }

        private void jobPresentation_JobStatusChanged(object sender, EventArgs e) => this.EnableControlsIfAppropriate();

        private void jobPresentation_SelectedBuildingChanged(object sender, EventArgs e) => this.UpdateControl();

        /// <summary>
        /// The combo box items are the NamedObject wrappers built from the Side enum descriptions,
        /// so the enum value is unwrapped before it is stored in the presentation.
        /// </summary>
        private void buildingSideComboBox_SelectedIndexChanged(object sender, EventArgs e) => this.jobPresentation.SelectedBuildingSide = ((NamedObject<Side>)this.buildingSideToolStripComboBox.SelectedItem).Value;

        private void jobPresentation_SelectedBuildingSideChanged(object sender, EventArgs e) => this.buildingSideToolStripComboBox.SelectedItem = this.jobPresentation.SelectedBuildingSide;

        /// <summary>
        /// Moves every event subscription from the previous building and wall to the ones now
        /// selected, then rebuilds the tree and refreshes the buttons. The old handlers must be
        /// removed before the fields are overwritten, or the old model would keep calling this
        /// control and the new one would get handlers twice after repeated calls.
        /// </summary>
        private void UpdateControl()
        {
            // Side walls learn about bay changes through the building's roof bay list, because a
            // roof bay carries both the front and the back bay; end walls own their bay list.
            if (this.side == Side.Front || this.side == Side.Rear)
            {
                if (this.building != null)
                {
                    this.building.RoofBayCreationStarted -= new EventHandler(this.building_RoofBayCreationStarted);
                    this.building.RoofBayCreationEnded -= new EventHandler(this.building_RoofBayCreationEnded);
                    this.building.FramedOpeningReorganizationStarted -= new EventHandler(this.building_FramedOpeningReorganizationStarted);
                    this.building.FramedOpeningReorganizationEnded -= new EventHandler(this.building_FramedOpeningReorganizationEnded);
                    this.building.RoofBays.Added -= new ItemEventHandler<RoofBay>(this.RoofBays_Added);
                    this.building.RoofBays.Removed -= new ItemEventHandler<RoofBay>(this.RoofBays_Removed);
                    this.building.RoofBays.Set -= new ItemSetEventHandler<RoofBay>(this.RoofBays_Set);
                }
            }
            else if (this.wall != null)
            {
                EndWall wall = (EndWall)this.wall;
                wall.BayCreationStarted -= new EventHandler(this.endWall_BayCreationStarted);
                wall.BayCreationEnded -= new EventHandler(this.endWall_BayCreationEnded);
                wall.EndWallBays.Added -= new ItemEventHandler<EndWallBay>(this.EndWallBays_Added);
                wall.EndWallBays.Removed -= new ItemEventHandler<EndWallBay>(this.EndWallBays_Removed);
                wall.EndWallBays.Set -= new ItemSetEventHandler<EndWallBay>(this.EndWallBays_Set);
            }
            // Each bay's opening events are subscribed separately, so the old wall's bays are
            // released one by one here.
            if (this.wall != null)
            {
                foreach (Bay bay in this.wall.Bays)
                    this.UnsubscribeToBayEvents(bay);
            }
            // From here on, building and wall point at the new model, and the subscribe half below
            // mirrors the unsubscribe half above.
            this.building = this.jobPresentation.SelectedBuilding;
            this.wall = this.jobPresentation.SelectedBuilding.GetWall(this.side);
            if (this.side == Side.Front || this.side == Side.Rear)
            {
                if (this.building != null)
                {
                    this.building.RoofBayCreationStarted += new EventHandler(this.building_RoofBayCreationStarted);
                    this.building.RoofBayCreationEnded += new EventHandler(this.building_RoofBayCreationEnded);
                    this.building.FramedOpeningReorganizationStarted += new EventHandler(this.building_FramedOpeningReorganizationStarted);
                    this.building.FramedOpeningReorganizationEnded += new EventHandler(this.building_FramedOpeningReorganizationEnded);
                    this.building.RoofBays.Added += new ItemEventHandler<RoofBay>(this.RoofBays_Added);
                    this.building.RoofBays.Removed += new ItemEventHandler<RoofBay>(this.RoofBays_Removed);
                    this.building.RoofBays.Set += new ItemSetEventHandler<RoofBay>(this.RoofBays_Set);
                }
            }
            else if (this.wall != null)
            {
                EndWall wall = (EndWall)this.wall;
                wall.BayCreationStarted += new EventHandler(this.endWall_BayCreationStarted);
                wall.BayCreationEnded += new EventHandler(this.endWall_BayCreationEnded);
                wall.EndWallBays.Added += new ItemEventHandler<EndWallBay>(this.EndWallBays_Added);
                wall.EndWallBays.Removed += new ItemEventHandler<EndWallBay>(this.EndWallBays_Removed);
                wall.EndWallBays.Set += new ItemSetEventHandler<EndWallBay>(this.EndWallBays_Set);
            }
            if (this.wall != null)
            {
                foreach (Bay bay in this.wall.Bays)
                    this.SubscribeToBayEvents(bay);
            }
            // Rebuilds the tree only after all subscriptions are in place, so changes made during
            // the rebuild are not missed.
            this.SynchronizeBayNodes();
            this.EnableControlsIfAppropriate();
        }

        /// <summary>
        /// Matches the top-level nodes to wall.Bays by position instead of recreating them, so
        /// existing controls and their child nodes are reused. Example: 5 nodes and 3 bays gives
        /// removal of nodes 4 and 3, then nodes 0 to 2 are rebound to bays 0 to 2; 2 nodes and 4
        /// bays rebinds 0 and 1 and appends new nodes for bays 2 and 3.
        /// </summary>
        private void SynchronizeBayNodes()
        {
            int nodeCount = this.wallItemsTreeView.Nodes.Count;
            int bayCount = this.wall.Bays.Count;
            // Removes surplus nodes from the end backwards, so the indexes still to visit stay
            // valid; each removed node is disposed along with its control.
            for (int index = nodeCount - 1; index >= bayCount; --index)
            {
                ControlTreeNode node = this.wallItemsTreeView.Nodes[index];
                this.wallItemsTreeView.Nodes.RemoveAt(index);
                node.Dispose();
            }
            // Reused nodes get the bay at the same index, and their children are matched to that
            // bay's openings in the same way.
            int reusedCount = Math.Min(nodeCount, bayCount);
            for (int index = 0; index < reusedCount; ++index)
            {
                ControlTreeNode node = this.wallItemsTreeView.Nodes[index];
                BayControl control = (BayControl)node.Control;
                Bay bay = this.wall.Bays[index];
                control.Bay = bay;
                this.SynchronizeFramedOpeningNodes(node, bay);
                this.SynchronizeWideOpeningNodes(node, bay);
            }
            for (int index = reusedCount; index < bayCount; ++index)
            {
                ControlTreeNode bayNode = this.CreateBayNode(this.wall.Bays[index]);
                this.wallItemsTreeView.Nodes.Add(bayNode);
            }
            // Only when a bay node is selected are its width constraints recomputed, since
            // neighbouring bays may have changed.
            if (this.wallItemsTreeView.SelectedNode == null || !(this.wallItemsTreeView.SelectedNode.Control is BayControl))
                return;
            ((BayControl)this.wallItemsTreeView.SelectedNode.Control).UpdateConstraints();
        }

        /// <summary>
        /// Matches a bay node's framed-opening children to bay.FramedOpenings by position. Children
        /// of other kinds, such as a wide-opening node, are left out of the count and left in
        /// place.
        /// </summary>
        private void SynchronizeFramedOpeningNodes(ControlTreeNode bayNode, Bay bay)
        {
            // Gathers the existing framed-opening children in tree order, so index i in this list
            // is compared with opening i in the bay.
            int nodeCount = 0;
            List<ControlTreeNode> nodes = new List<ControlTreeNode>();
            foreach (ControlTreeNode child in bayNode.Children)
            {
                if (child.Control is FramedOpeningControl)
                {
                    nodes.Add(child);
                    ++nodeCount;
                }
            }
            int openingCount = bay.FramedOpenings.Count;
            for (int index = nodeCount - 1; index >= openingCount; --index)
            {
                ControlTreeNode control = nodes[index];
                bayNode.Children.Remove(control);
                control.Dispose();
            }
            int reusedCount = Math.Min(nodeCount, openingCount);
            for (int index = 0; index < reusedCount; ++index)
            {
                FramedOpeningControl control = (FramedOpeningControl)nodes[index].Control;
                FramedOpening opening = bay.FramedOpenings[index];
                control.SetFramedOpening(bay, opening);
            }
            // New opening nodes are appended to the end of the child list.
            for (int index = reusedCount; index < openingCount; ++index)
            {
                ControlTreeNode framedOpeningNode = this.CreateFramedOpeningNode(bay, bay.FramedOpenings[index]);
                bayNode.Children.Add(framedOpeningNode);
            }
        }

        /// <summary>
        /// Same positional matching as for framed openings, but the target count is 0 or 1: only an
        /// EndWallBay can carry a wide opening.
        /// </summary>
        private void SynchronizeWideOpeningNodes(ControlTreeNode bayNode, Bay bay)
        {
            int nodeCount = 0;
            List<ControlTreeNode> nodes = new List<ControlTreeNode>();
            foreach (ControlTreeNode child in bayNode.Children)
            {
                if (child.Control is WideOpeningControl)
                {
                    nodes.Add(child);
                    ++nodeCount;
                }
            }
            // For a bay that is not an EndWallBay this is null, so any wide-opening node left
            // under it is removed.
            WideOpening wideOpening = (bay as EndWallBay)?.WideOpening;
            int openingCount = wideOpening != null ? 1 : 0;
            for (int index = nodeCount - 1; index >= openingCount; --index)
            {
                ControlTreeNode control = nodes[index];
                bayNode.Children.Remove(control);
                control.Dispose();
            }
            int reusedCount = Math.Min(nodeCount, openingCount);
            for (int index = 0; index < reusedCount; ++index)
            {
                ((WideOpeningControl)nodes[index].Control).SetWideOpening(bay, wideOpening);
            }
            for (int index = reusedCount; index < openingCount; ++index)
            {
                ControlTreeNode wideOpeningNode = this.CreateWideOpeningNode(bay, wideOpening);
                bayNode.Children.Add(wideOpeningNode);
            }
        }

        /// <summary>
        /// A read-only job disables every editing button and returns. Otherwise insert-bay stays
        /// on, and the remaining buttons depend on the selected node: none selected disables them,
        /// an inset side-wall bay blocks both opening kinds, and wide openings are allowed only on
        /// bays that are not side-wall bays.
        /// </summary>
        private void EnableControlsIfAppropriate()
        {
            bool readOnly = this.jobPresentation.IsJobReadOnly();
            bool enabled = !readOnly;
            this.insertBayToolStripSplitButton.Enabled = enabled;
            this.insertFramedOpeningToolStripSplitButton.Enabled = enabled;
            this.insertWindowOpeningToolStripSplitButton.Enabled = enabled;
            this.addWideOpeningToolStripMenuItem.Enabled = enabled;
            this.deleteToolStripButton.Enabled = enabled; // a read-only job returns below, so delete is turned off here too
            if (!enabled)
                return;
            // readOnly is always false at this point, so only a missing selection reaches this
            // branch.
            if (this.wallItemsTreeView.SelectedNode == null || readOnly)
            {
                this.insertFramedOpeningToolStripSplitButton.Enabled = false;
                this.insertWindowOpeningToolStripSplitButton.Enabled = false;
                this.addWideOpeningToolStripMenuItem.Enabled = false;
                this.deleteToolStripButton.Enabled = false;
            }
            else
            {
                // The selected node may be a bay or one of its children; the buttons are judged by
                // the bay that owns the selection.
                BayControl control = (BayControl)this.GetSelectedBayControlNode().Control;
                if (control.Bay is SideWallBay sideWallBay)
                {
                    this.insertFramedOpeningToolStripSplitButton.Enabled = !sideWallBay.IsInset;
                    this.insertWindowOpeningToolStripSplitButton.Enabled = !sideWallBay.IsInset;
                    this.addWideOpeningToolStripMenuItem.Enabled = false;
                }
                else
                {
                    this.insertFramedOpeningToolStripSplitButton.Enabled = true;
                    this.insertWindowOpeningToolStripSplitButton.Enabled = true;
                    this.addWideOpeningToolStripMenuItem.Enabled = true;
                }
                this.deleteToolStripButton.Enabled = true;
            }
        }

        /// <summary>
        /// Attaches the three list handlers to each bay and, for end-wall bays only, the
        /// wide-opening handler. Every call must be matched by UnsubscribeToBayEvents on the same
        /// bay.
        /// </summary>
        private void SubscribeToBayEvents(Bay bay)
        {
            bay.FramedOpenings.Added += new ItemEventHandler<FramedOpening>(this.FramedOpenings_Added);
            bay.FramedOpenings.Removed += new ItemEventHandler<FramedOpening>(this.FramedOpenings_Removed);
            bay.FramedOpenings.Set += new ItemSetEventHandler<FramedOpening>(this.FramedOpenings_Set);
            if (!(bay is EndWallBay endWallBay))
                return;
            endWallBay.WideOpeningSet += new EventHandler(this.endWallBay_WideOpeningSet);
        }

        /// <summary>
        /// Removal works with a new delegate because C# delegates compare equal when they have the
        /// same target and method.
        /// </summary>
        private void UnsubscribeToBayEvents(Bay bay)
        {
            bay.FramedOpenings.Added -= new ItemEventHandler<FramedOpening>(this.FramedOpenings_Added);
            bay.FramedOpenings.Removed -= new ItemEventHandler<FramedOpening>(this.FramedOpenings_Removed);
            bay.FramedOpenings.Set -= new ItemSetEventHandler<FramedOpening>(this.FramedOpenings_Set);
            if (!(bay is EndWallBay endWallBay))
                return;
            endWallBay.WideOpeningSet -= new EventHandler(this.endWallBay_WideOpeningSet);
        }

        /// <summary>
        /// Starts a batch; the single-bay handlers keep their subscriptions correct but defer the
        /// tree rebuild until the Ended event.
        /// </summary>
        private void building_RoofBayCreationStarted(object sender, EventArgs e) => this.ignoreBayEvents = true;

        /// <summary>
        /// Clears the flag before rebuilding, then applies everything the batch changed in one
        /// pass.
        /// </summary>
        private void building_RoofBayCreationEnded(object sender, EventArgs e)
        {
            this.ignoreBayEvents = false;
            this.SynchronizeBayNodes();
        }

        /// <summary>
        /// Starts a framed-opening batch; opening and wide-opening handlers skip their rebuilds
        /// until the Ended event.
        /// </summary>
        private void building_FramedOpeningReorganizationStarted(object sender, EventArgs e) => this.ignoreFramedOpeningEvents = true;

        private void building_FramedOpeningReorganizationEnded(object sender, EventArgs e)
        {
            this.ignoreFramedOpeningEvents = false;
            this.SynchronizeBayNodes();
        }

        /// <summary>
        /// End-wall equivalent of the roof-bay batch: flag on at start, off plus one rebuild at the
        /// end.
        /// </summary>
        private void endWall_BayCreationStarted(object sender, EventArgs e) => this.ignoreBayEvents = true;

        private void endWall_BayCreationEnded(object sender, EventArgs e)
        {
            this.ignoreBayEvents = false;
            this.SynchronizeBayNodes();
        }

        /// <summary>
        /// Builds a bay node with one child per framed opening in list order, then the wide-opening
        /// child if the bay has one, which gives the same layout the synchronize methods keep.
        /// </summary>
        private ControlTreeNode CreateBayNode(Bay bay)
        {
            ControlTreeNode bayNode = new ControlTreeNode(new BayControl(this.jobPresentation, this.wall, bay));
            foreach (FramedOpening framedOpening in bay.FramedOpenings)
                bayNode.Children.Add(this.CreateFramedOpeningNode(bay, framedOpening));
            WideOpening wideOpening = (bay as EndWallBay)?.WideOpening;
            if (wideOpening != null)
            {
                ControlTreeNode wideOpeningNode = this.CreateWideOpeningNode(bay, wideOpening);
                bayNode.Children.Add(wideOpeningNode);
            }
            return bayNode;
        }

        private ControlTreeNode CreateFramedOpeningNode(Bay bay, FramedOpening framedOpening) => new ControlTreeNode(new FramedOpeningControl(this.jobPresentation, this.userServerData, bay, framedOpening));

        private ControlTreeNode CreateWideOpeningNode(Bay bay, WideOpening wideOpening) => new ControlTreeNode(new WideOpeningControl(this.jobPresentation, bay, wideOpening));

        /// <summary>
        /// Subscriptions are moved to the new bay even inside a batch, so handlers stay attached to
        /// exactly the bays in the list; only the rebuild is deferred.
        /// </summary>
        private void EndWallBays_Set(object sender, int index, EndWallBay oldItem, EndWallBay newItem)
        {
            this.UnsubscribeToBayEvents(oldItem);
            this.SubscribeToBayEvents(newItem);
            if (this.ignoreBayEvents)
                return;
            this.SynchronizeBayNodes();
        }

        private void EndWallBays_Removed(object sender, int index, EndWallBay item)
        {
            this.UnsubscribeToBayEvents(item);
            if (this.ignoreBayEvents)
                return;
            this.SynchronizeBayNodes();
        }

        private void EndWallBays_Added(object sender, int index, EndWallBay item)
        {
            this.SubscribeToBayEvents(item);
            if (this.ignoreBayEvents)
                return;
            this.SynchronizeBayNodes();
        }

        /// <summary>
        /// A roof bay holds one bay for each side wall; this control follows only FrontBay on the
        /// front side and BackBay otherwise.
        /// </summary>
        private void RoofBays_Set(object sender, int index, RoofBay oldItem, RoofBay newItem)
        {
            this.UnsubscribeToBayEvents(this.side == Side.Front ? oldItem.FrontBay : oldItem.BackBay);
            this.SubscribeToBayEvents(this.side == Side.Front ? newItem.FrontBay : newItem.BackBay);
            if (this.ignoreBayEvents)
                return;
            this.SynchronizeBayNodes();
        }

        private void RoofBays_Removed(object sender, int index, RoofBay item)
        {
            this.UnsubscribeToBayEvents(this.side == Side.Front ? item.FrontBay : item.BackBay);
            if (this.ignoreBayEvents)
                return;
            this.SynchronizeBayNodes();
        }

        private void RoofBays_Added(object sender, int index, RoofBay item)
        {
            this.SubscribeToBayEvents(this.side == Side.Front ? item.FrontBay : item.BackBay);
            if (this.ignoreBayEvents)
                return;
            this.SynchronizeBayNodes();
        }

        /// <summary>
        /// Any opening change on a subscribed bay rebuilds the whole tree; the index and item
        /// arguments are not used.
        /// </summary>
        private void FramedOpenings_Added(object sender, int index, FramedOpening item)
        {
            if (this.ignoreFramedOpeningEvents)
                return;
            this.SynchronizeBayNodes();
        }

        private void FramedOpenings_Removed(object sender, int index, FramedOpening item)
        {
            if (this.ignoreFramedOpeningEvents)
                return;
            this.SynchronizeBayNodes();
        }

        private void FramedOpenings_Set(object sender, int index, FramedOpening oldItem, FramedOpening newItem)
        {
            if (this.ignoreFramedOpeningEvents)
                return;
            this.SynchronizeBayNodes();
        }

        private void endWallBay_WideOpeningSet(object sender, EventArgs e)
        {
            if (this.ignoreFramedOpeningEvents)
                return;
            this.SynchronizeBayNodes();
        }

        /// <summary>
        /// With nothing selected, the default index 0 makes "insert left" split the first bay.
        /// </summary>
        private void insertBayBeforeToolStripButton_Click(object sender, EventArgs e)
        {
            int selectedBayIndex = this.GetSelectedBayIndex(0);
            this.InsertBayAtIndex(selectedBayIndex, true);
        }

        /// <summary>
        /// With nothing selected, the default is the last bay; the +1 turns the bay index into an
        /// insertion position just after it. Example: 3 bays and bay 2 selected gives insertion at
        /// 3.
        /// </summary>
        private void insertBayAfterToolStripButton_Click(object sender, EventArgs e)
        {
            int selectedBayIndex = this.GetSelectedBayIndex(this.wall.Bays.Count - 1);
            this.InsertBayAtIndex(selectedBayIndex + 1, false);
        }

        /// <summary>
        /// Finds the bay that owns the selected node: the bay itself, the bay holding the selected
        /// framed opening (looked up through the wall), or the parent bay of any other child such
        /// as a wide opening. It returns unselectedBayIndex when nothing applies, and IndexOf
        /// yields -1 for a bay not in the list.
        /// </summary>
        private int GetSelectedBayIndex(int unselectedBayIndex)
        {
            Bay bay = null;
            if (this.wallItemsTreeView.SelectedNode != null)
            {
                BayControl control = this.wallItemsTreeView.SelectedNode.Control as BayControl;
                if (control == null)
                {
                    FramedOpeningControl framedOpeningControl = this.wallItemsTreeView.SelectedNode.Control as FramedOpeningControl;
                    if (framedOpeningControl != null)
                        bay = this.wall.GetBayWithFramedOpening(framedOpeningControl.FramedOpening);
                    else if (this.wallItemsTreeView.SelectedNode.Parent?.Control is BayControl parentControl)
                        bay = parentControl.Bay;
                }
                else
                    bay = control.Bay;
            }
            int index = unselectedBayIndex;
            if (bay != null)
                index = this.wall.Bays.IndexOf(bay);
            return index;
        }

        /// <summary>
        /// bayIndex is the insertion position. Inserting left splits the bay already at that
        /// position; inserting right splits the bay just before it, which is the selected one. The
        /// clamps keep the split bay inside the list. Example: 3 bays, right of bay 2, bayIndex 3
        /// gives index 2.
        /// </summary>
        private void InsertBayAtIndex(int bayIndex, bool left)
        {
            int index = bayIndex;
            if (!left)
                --index;
            if (index < 0)
                index = 0;
            if (index >= this.wall.Bays.Count)
                index = this.wall.Bays.Count - 1;
            // The new bay takes its width from this bay, so this bay shrinks by the amount the new
            // bay gets.
            Bay bay = this.wall.Bays[index];
            double minWidth = bay.GetMinWidth();
            double splitBayNewWidth = bay.Width / 2.0;
            // Halve the bay when both halves stay wide enough; otherwise keep the old bay at its
            // own minimum and give the rest to the new bay. Example: width 6, min 4 gives
            // splitBayNewWidth = 4, leaving 2 for the new bay, which must meet the wall's bay
            // minimum or the split is refused.
            if (splitBayNewWidth < minWidth - Comparer.LengthTolerance)
            {
                splitBayNewWidth = minWidth;
                if (bay.Width - splitBayNewWidth < this.wall.GetBayMinWidth() - Comparer.LengthTolerance)
                {
                    MessageBox.Show("Selected bay is not wide enough to be split.", "Cannot insert bay", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }
            bool valid = true;
            Building buildingClone;
            Wall wallClone;
            Bay bayClone;
            // Dry run: the same insert is done on a deep copy of the building and validated there,
            // so a change that would break roof or opening rules never touches the real model.
            WallControl.CreateBayClone(bay, out buildingClone, out wallClone, out bayClone);
            WallControl.InsertBayHelper(wallClone, bayIndex, bayClone, splitBayNewWidth);
            // A null first argument is passed to both validators, and any error at all rejects the
            // insert.
            List<ValidationError> errors = new List<ValidationError>();
            buildingClone.ValidateRoof(null, errors);
            buildingClone.ValidateFramedOpenings(null, errors);
            if (errors.Count > 0)
            {
                valid = false;
                MessageBox.Show("Cannot insert bay, one or more framed opening constraints is/are failing.", "Cannot insert bay", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            // Only now is the real wall changed. The insert raises the list events, which rebuild
            // the tree, so the new bay's node can be found and selected at once.
            if (valid)
            {
                Bay insertedBay = WallControl.InsertBayHelper(this.wall, bayIndex, bay, splitBayNewWidth);
                this.wallItemsTreeView.SelectedNode = this.GetNodeWithBay(insertedBay);
            }
            // Runs whether or not the insert happened, to refresh labels that show positions and
            // widths.
            this.UpdateNodes();
        }

        /// <summary>
        /// Shrinks the split bay first, then gives the new bay whatever wall width no bay covers.
        /// Example: wall 30 with bays 10, 10 and 10, split one bay to 5, leaves 5 for the new bay.
        /// The new bay copies the split bay's parapet height.
        /// </summary>
        private static Bay InsertBayHelper(Wall wall, int bayIndex, Bay bayToBeSplit, double splitBayNewWidth)
        {
            bayToBeSplit.Width = splitBayNewWidth;
            double width = wall.Width;
            foreach (Bay bay in wall.Bays)
                width -= bay.Width;
            Bay bayToBeInserted = null;
            // A side-wall bay cannot be added on its own: a new roof bay is inserted, which also
            // creates the matching bay on the opposite side wall, and this side's half is
            // returned.
            if (wall is SideWall sideWall)
            {
                RoofBay roofBay = new RoofBay(width);
                if (sideWall.Side == Side.Front)
                {
                    wall.Building.RoofBays.Insert(bayIndex, roofBay);
                    bayToBeInserted = roofBay.FrontBay;
                }
                else
                {
                    // For the back side the roof bay position is counted from the other end of the
                    // list. Example: 4 roof bays and bayIndex 1 give insertion at roof position 3.
                    wall.Building.RoofBays.Insert(wall.Building.RoofBays.Count - bayIndex, roofBay);
                    bayToBeInserted = roofBay.BackBay;
                }
            }
            else
            {
                EndWall endWall = (EndWall)wall;
                EndWallBay endWallBay = new EndWallBay(width);
                endWall.EndWallBays.Insert(bayIndex, endWallBay);
                bayToBeInserted = endWallBay;
            }
            bayToBeInserted.ParapetHeight = bayToBeSplit.ParapetHeight;
            return bayToBeInserted;
        }

        /// <summary>
        /// Finds the copies of bay and its wall inside a building clone by position: wall index in
        /// building.Walls, then bay index in wall.Bays. This depends on Clone keeping both orders.
        /// </summary>
        private static void CreateBayClone(Bay bay, out Building buildingClone, out Wall wallClone, out Bay bayClone)
        {
            Wall wall = bay.Wall;
            Building building = wall.Building;
            buildingClone = (Building)building.Clone();
            int wallIndex = Array.IndexOf<Wall>(building.Walls, wall);
            wallClone = buildingClone.Walls[wallIndex];
            int bayIndex = wall.Bays.IndexOf(bay);
            bayClone = wallClone.Bays[bayIndex];
        }

        private void UpdateNodes() => this.UpdateNodes(this.wallItemsTreeView.Nodes);

        /// <summary>
        /// Walks the tree depth-first and asks bay and framed-opening controls to refresh their
        /// labels; other node kinds are skipped, but their children are still visited.
        /// </summary>
        private void UpdateNodes(ActiveList<ControlTreeNode> nodes)
        {
            foreach (ControlTreeNode node in nodes)
            {
                if (node.Control is BayControl control)
                    control.UpdateLabels();
                else if (node.Control is FramedOpeningControl framedOpeningControl)
                    framedOpeningControl.UpdateLabels();
                this.UpdateNodes(node.Children);
            }
        }

        /// <summary>
        /// Deletes whatever the selected node shows. A framed opening is removed from its parent
        /// bay's list. A wide opening is cleared from its end-wall bay. A bay is merged into a
        /// neighbour, which takes over its width. Each model change raises the events that rebuild
        /// the tree.
        /// </summary>
        private void deleteToolStripButton_Click(object sender, EventArgs e)
        {
            if (this.wallItemsTreeView.SelectedNode != null)
            {
                BayControl bayControl = this.wallItemsTreeView.SelectedNode.Control as BayControl;
                if (bayControl == null)
                {
                    FramedOpeningControl framedOpeningControl = this.wallItemsTreeView.SelectedNode.Control as FramedOpeningControl;
                    if (framedOpeningControl != null)
                        ((BayControl)this.wallItemsTreeView.SelectedNode.Parent.Control).Bay.FramedOpenings.Remove(framedOpeningControl.FramedOpening);
                    else if (this.wallItemsTreeView.SelectedNode.Control is WideOpeningControl)
                        ((EndWallBay)((BayControl)this.wallItemsTreeView.SelectedNode.Parent.Control).Bay).WideOpening = null;
                }
                else
                {
                    // Width constraints on all bay controls are cleared before any merge, so a
                    // merge that widens a neighbour is not blocked by limits computed for the old
                    // layout.
                    this.ResetBayWidthConstraints();
                    bool? mergeWithPrevious = null;
                    Bay bay = bayControl.Bay;
                    IList<Bay> bays = this.wall.Bays;
                    // The wall must keep at least one bay, so a wall with one bay refuses the
                    // delete.
                    if (bays.Count < 2)
                    {
                        MessageBox.Show("Cannot remove bay, at least one bay must remain.", "Cannot remove bay", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        // An end bay has only one neighbour, so the direction is fixed: the first
                        // bay merges with the next, the last with the previous. A bay in the
                        // middle asks the user.
                        int index = bays.IndexOf(bay);
                        if (index == 0)
                            mergeWithPrevious = false;
                        else if (index == bays.Count - 1)
                            mergeWithPrevious = true;
                        // Yes means previous and No means next. Any other dialog result leaves the
                        // value null, and the delete is dropped.
                        if (!mergeWithPrevious.HasValue)
                        {
                            ConfirmMergeBayDialog mergeBayDialog = new ConfirmMergeBayDialog();
                            DialogResult dialogResult = mergeBayDialog.ShowDialog();
                            mergeBayDialog.Dispose();
                            if (dialogResult == DialogResult.Yes)
                                mergeWithPrevious = true;
                            else if (dialogResult == DialogResult.No)
                                mergeWithPrevious = false;
                        }
                        if (mergeWithPrevious.HasValue)
                        {
                            // The merged bay keeps the neighbour's object and takes the sum of
                            // both widths.
                            Bay neighbourBay = this.wall.Bays[mergeWithPrevious.Value ? index - 1 : index + 1];
                            double mergedWidth = neighbourBay.Width + bay.Width;
                            // For side walls the removal happens through the roof bay, which
                            // removes the bay from both the front and rear walls, so the merged
                            // width is checked against a maximum first; a refused merge changes
                            // nothing.
                            if (this.wall is SideWall && mergedWidth > ((SideWallBay)neighbourBay).GetMaxWidthAfterRemovingBay() + Comparer.LengthTolerance)
                            {
                                MessageBox.Show("Cannot merge with bay, the resulting bay width would exceed the maximum width.", "Cannot remove bay", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                            else
                            {
                                // Merging into the next bay puts the removed span at that bay's
                                // start, so its openings move right by the removed bay's effective
                                // width. Merging into the previous bay keeps that bay's own
                                // openings where they are, but on a side wall the neighbour's
                                // opposite bay also grows, and its openings are shifted instead.
                                if (mergeWithPrevious.Value)
                                {
                                    if (neighbourBay is SideWallBay)
                                    {
                                        foreach (FramedOpening framedOpening in ((SideWallBay)neighbourBay).OppositeBay.FramedOpenings)
                                            framedOpening.Offset += bay.EffectiveWidth;
                                    }
                                }
                                else
                                {
                                    foreach (FramedOpening framedOpening in neighbourBay.FramedOpenings)
                                        framedOpening.Offset += bay.EffectiveWidth;
                                }
                                // The bay is removed before the neighbour is widened. On a side
                                // wall this happens through its roof bay, which takes the matching
                                // bay off the opposite wall as well.
                                if (this.wall is SideWall)
                                {
                                    RoofBay roofBay = ((SideWallBay)bay).RoofBay;
                                    this.wall.Building.RoofBays.Remove(roofBay);
                                    neighbourBay.Width = mergedWidth;
                                }
                                else
                                {
                                    EndWallBay endWallBay = (EndWallBay)bay;
                                    ((EndWall)this.wall).EndWallBays.Remove(endWallBay);
                                    neighbourBay.Width = mergedWidth;
                                }
                            }
                        }
                    }
                }
            }
            this.UpdateNodes(this.wallItemsTreeView.Nodes);
        }

        private void ResetBayWidthConstraints()
        {
            foreach (ControlTreeNode node in this.wallItemsTreeView.Nodes)
                ((BayControl)node.Control).ClearBayWidthConstraints();
        }

        /// <summary>
        /// Door openings use the selected opening's index, or 0 with none selected, so "left"
        /// inserts before the selected opening or at the start of the bay.
        /// </summary>
        private void insertFramedOpeningBeforeToolStripButton_Click(object sender, EventArgs e)
        {
            if (this.wallItemsTreeView.SelectedNode == null)
                return;
            ControlTreeNode bayControlNode = this.GetSelectedBayControlNode();
            BayControl control = (BayControl)bayControlNode.Control;
            int selectedFramedOpeningIndex = this.GetSelectedFramedOpeningIndex(control.Bay, 0);
            this.InsertFramedOpeningAtIndex(bayControlNode, control, selectedFramedOpeningIndex);
        }

        /// <summary>
        /// Falls back to the last opening and adds 1, so with nothing selected the door goes after
        /// every existing opening. Example: 2 openings gives index 2.
        /// </summary>
        private void insertFramedOpeningAfterToolStripButton_Click(object sender, EventArgs e)
        {
            if (this.wallItemsTreeView.SelectedNode == null)
                return;
            ControlTreeNode bayControlNode = this.GetSelectedBayControlNode();
            BayControl control = (BayControl)bayControlNode.Control;
            int selectedFramedOpeningIndex = this.GetSelectedFramedOpeningIndex(control.Bay, control.Bay.FramedOpenings.Count - 1);
            this.InsertFramedOpeningAtIndex(bayControlNode, control, selectedFramedOpeningIndex + 1);
        }

        /// <summary>
        /// Window openings use the same index rules as door openings and differ only in their
        /// default size.
        /// </summary>
        private void insertWindowOpeningLeftToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.wallItemsTreeView.SelectedNode == null)
                return;
            ControlTreeNode bayControlNode = this.GetSelectedBayControlNode();
            BayControl control = (BayControl)bayControlNode.Control;
            int selectedFramedOpeningIndex = this.GetSelectedFramedOpeningIndex(control.Bay, 0);
            this.InsertWindowOpeningAtIndex(bayControlNode, control, selectedFramedOpeningIndex);
        }

        private void insertWindowOpeningRightToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.wallItemsTreeView.SelectedNode == null)
                return;
            ControlTreeNode bayControlNode = this.GetSelectedBayControlNode();
            BayControl control = (BayControl)bayControlNode.Control;
            int selectedFramedOpeningIndex = this.GetSelectedFramedOpeningIndex(control.Bay, control.Bay.FramedOpenings.Count - 1);
            this.InsertWindowOpeningAtIndex(bayControlNode, control, selectedFramedOpeningIndex + 1);
        }

        /// <summary>
        /// Returns the selected node when it is a bay and its parent when it is a framed or wide
        /// opening. For any other control it returns null. Callers check first that a node is
        /// selected.
        /// </summary>
        private ControlTreeNode GetSelectedBayControlNode()
        {
            ControlTreeNode selectedNode = this.wallItemsTreeView.SelectedNode;
            Control control = selectedNode.Control;
            ControlTreeNode selectedBayControlNode = null;
            if (control is BayControl)
                selectedBayControlNode = selectedNode;
            else if (control is FramedOpeningControl)
                selectedBayControlNode = selectedNode.Parent;
            else if (control is WideOpeningControl)
                selectedBayControlNode = selectedNode.Parent;
            return selectedBayControlNode;
        }

        /// <summary>
        /// Only a selected framed opening gives a position. A selected bay or wide opening yields
        /// the default, and an opening not found in this bay gives -1 from IndexOf.
        /// </summary>
        private int GetSelectedFramedOpeningIndex(
          Bay bay,
          int unselectedFramedOpeningIndex)
        {
            FramedOpening framedOpening = null;
            if (this.wallItemsTreeView.SelectedNode != null)
            {
                FramedOpeningControl control = this.wallItemsTreeView.SelectedNode.Control as FramedOpeningControl;
                if (control != null)
                    framedOpening = control.FramedOpening;
            }
            int index = unselectedFramedOpeningIndex;
            if (framedOpening != null)
                index = bay.FramedOpenings.IndexOf(framedOpening);
            return index;
        }

        private void InsertFramedOpeningAtIndex(
          ControlTreeNode node,
          BayControl bayControl,
          int framedOpeningIndex)
        {
            // Door defaults: 8 ft (2.4384 m) wide and tall, starting at the floor.
            this.InsertFramedOpeningAtIndex(node, bayControl, framedOpeningIndex, 2.4384, 0.0, 2.4384);
        }

        private void InsertWindowOpeningAtIndex(
          ControlTreeNode node,
          BayControl bayControl,
          int framedOpeningIndex)
        {
            // Window defaults: 3 ft (0.9144 m) wide, sill at 3 ft, top at 6 ft (1.8288 m).
            this.InsertFramedOpeningAtIndex(node, bayControl, framedOpeningIndex, 0.9144, 0.9144, 1.8288);
        }

        /// <summary>
        /// Puts a new opening in the gap between its neighbours at framedOpeningIndex, starting at
        /// the left of that gap. If the requested width does not fit, it shrinks to the gap rounded
        /// down to whole feet, and a gap under 1 ft refuses the insert. Open walls and open bays
        /// accept no openings.
        /// </summary>
        private void InsertFramedOpeningAtIndex(
          ControlTreeNode node,
          BayControl bayControl,
          int framedOpeningIndex,
          double width,
          double sillHeight,
          double top)
        {
            Bay bay = bayControl.Bay;
            if (this.building.IsWallOpen(bay.Wall))
            {
                MessageBox.Show("Cannot add opening in open wall.", "Cannot add opening", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else if (bay.IsOpen)
            {
                MessageBox.Show("Cannot add opening in open bay.", "Cannot add opening", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                // The gap starts at the bay's left margin for the first position, otherwise one
                // OpeningSpacing after the previous opening's right edge.
                double freeStart = framedOpeningIndex <= 0 ? bay.GetFramedOpeningLeftMargin(false) : bay.FramedOpenings[framedOpeningIndex - 1].Right + Bay.OpeningSpacing;
                double freeEnd = bay.Width - bay.GetFramedOpeningRightMargin();
                bool fits = true;
                // When an opening follows, the gap ends one OpeningSpacing before it; otherwise it
                // ends at the bay's right margin.
                if (framedOpeningIndex < bay.FramedOpenings.Count)
                    freeEnd = bay.FramedOpenings[framedOpeningIndex].Offset - Bay.OpeningSpacing;
                if (freeEnd - freeStart + Comparer.LengthTolerance < width)
                {
                    // Converts metres to feet, floors and converts back. Example: a gap of 2.0 m
                    // is 6.56 ft, which floors to 6 ft or 1.8288 m.
                    width = Math.Floor((freeEnd - freeStart) * 3.280839895013123) * 0.3048;
                    if (width + Comparer.LengthTolerance < 0.3048)
                    {
                        MessageBox.Show("There is not enough free space to contain the framed opening", "Cannot add framed opening", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        fits = false;
                    }
                }
                if (!fits)
                    return;
                FramedOpening opening = new FramedOpening();
                opening.Offset = freeStart;
                opening.Width = width;
                opening.Top = top;
                opening.SillHeight = sillHeight;
                // The insert raises the Added event handled above, which rebuilds the tree, so the
                // lookup below can find and select the new opening's node.
                bay.FramedOpenings.Insert(framedOpeningIndex, opening);
                node.Expanded = true;
                this.wallItemsTreeView.SelectedNode = this.GetNodeWithFramedOpening(opening);
                this.UpdateNodes(this.wallItemsTreeView.Nodes);
            }
        }

        /// <summary>
        /// Searches only top-level nodes and returns the first bay node showing this bay, or null.
        /// </summary>
        private ControlTreeNode GetNodeWithBay(Bay bay)
        {
            ControlTreeNode nodeWithBay = null;
            foreach (ControlTreeNode node in this.wallItemsTreeView.Nodes)
            {
                if (node.Control is BayControl control && control.Bay == bay)
                {
                    nodeWithBay = node;
                    break;
                }
            }
            return nodeWithBay;
        }

        /// <summary>
        /// Checks the direct children of each bay node and returns the node whose framed-opening
        /// control shows this opening, or null.
        /// </summary>
        private ControlTreeNode GetNodeWithFramedOpening(FramedOpening framedOpening)
        {
            ControlTreeNode nodeWithFramedOpening = null;
            foreach (ControlTreeNode node in this.wallItemsTreeView.Nodes)
            {
                if (node.Control is BayControl)
                {
                    foreach (ControlTreeNode child in node.Children)
                    {
                        if (child.Control is FramedOpeningControl framedOpeningControl && framedOpeningControl.FramedOpening == framedOpening)
                        {
                            nodeWithFramedOpening = child;
                            break;
                        }
                    }
                }
            }
            return nodeWithFramedOpening;
        }

        /// <summary>
        /// Same search as for framed openings, matched against wide-opening controls.
        /// </summary>
        private ControlTreeNode GetNodeWithWideOpening(WideOpening wideOpening)
        {
            ControlTreeNode nodeWithWideOpening = null;
            foreach (ControlTreeNode node in this.wallItemsTreeView.Nodes)
            {
                if (node.Control is BayControl)
                {
                    foreach (ControlTreeNode child in node.Children)
                    {
                        if (child.Control is WideOpeningControl wideOpeningControl && wideOpeningControl.WideOpening == wideOpening)
                        {
                            nodeWithWideOpening = child;
                            break;
                        }
                    }
                }
            }
            return nodeWithWideOpening;
        }

        /// <summary>
        /// Adds a wide opening to the selected end-wall bay only after a fixed series of checks,
        /// with the first failing check reported: wall kind, open wall, open bay, an existing wide
        /// opening, existing framed openings, effective width within WideOpening's bay-width range,
        /// and no required left or right margin.
        /// </summary>
        private void addWideOpeningToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.wallItemsTreeView.SelectedNode == null)
                return;
            Bay bay = ((BayControl)this.GetSelectedBayControlNode().Control).Bay;
            if (!(bay is EndWallBay))
            {
                MessageBox.Show("Cannot add wide opening in side wall of building.", "Cannot add wide opening", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else if (this.building.IsWallOpen(bay.Wall))
            {
                MessageBox.Show("Cannot add wide opening in open wall.", "Cannot add wide opening", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else if (bay.IsOpen)
            {
                MessageBox.Show("Cannot add wide opening in open bay.", "Cannot add wide opening", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else if (((EndWallBay)bay).WideOpening != null)
            {
                MessageBox.Show("Cannot add wide opening, there is already a wide opening in the bay.", "Cannot add wide opening", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else if (bay.FramedOpenings.Count > 0)
            {
                MessageBox.Show("Cannot add wide opening, there are framed openings in the bay.", "Cannot add wide opening", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else if (bay.EffectiveWidth + Comparer.LengthTolerance < WideOpening.MinBayWidth)
            {
                UnitConverter distanceUnitConverter = this.jobPresentation.DistanceUnitConverter;
                MessageBox.Show("Cannot add wide opening, opening must be wider than " + distanceUnitConverter.ToTargetUnitString(WideOpening.MinBayWidth) + ".", "Cannot add wide opening", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else if (bay.EffectiveWidth - Comparer.LengthTolerance > WideOpening.MaxBayWidth)
            {
                UnitConverter distanceUnitConverter = this.jobPresentation.DistanceUnitConverter;
                MessageBox.Show("Cannot add wide opening, opening width may be at most " + distanceUnitConverter.ToTargetUnitString(WideOpening.MaxBayWidth) + ".", "Cannot add wide opening", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else if (bay.GetFramedOpeningLeftMargin(false) > 0.0)
            {
                MessageBox.Show("Cannot add wide opening because of a required space on the left side of the bay.", "Cannot add wide opening", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else if (bay.GetFramedOpeningRightMargin(false) > 0.0)
            {
                MessageBox.Show("Cannot add wide opening because of a required space on the right side of the bay.", "Cannot add wide opening", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                // Defaults: type LhRhWcC and a 10 ft (3.048 m) clear height. Weight and wedge size
                // are then derived from the bay's effective width, since the room check below
                // needs the wedge size.
                WideOpening wideOpening = new WideOpening();
                wideOpening.WideOpeningType = WideOpeningType.LhRhWcC;
                wideOpening.ClearOpeningHeight = 3.048;
                wideOpening.UpdateWeightAndWedgeSize(bay.EffectiveWidth);
                // The clear height is compared with the largest opening height the roof allows
                // across the whole bay, after wedge size and head room. The constant sits just
                // under 3.048 so that rounding does not reject an exact fit.
                if (3.04799 > bay.GetOpeningMaxHeight(0.0, bay.EffectiveWidth, wideOpening.WedgeSize + wideOpening.HeadRoom))
                {
                    MessageBox.Show("The roof doesn't leave enough room to add a wide opening.", "Cannot add wide opening", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                {
                    ((EndWallBay)bay).WideOpening = wideOpening;
                    // Setting the wide opening raises the WideOpeningSet event handled above,
                    // which creates the node found here.
                    this.wallItemsTreeView.SelectedNode = this.GetNodeWithWideOpening(wideOpening);
                }
            }
        }

        private void wallItemsTreeView_NodeSelected(object sender, ControlTreeNode oldSelectedNode, ControlTreeNode newSelectedNode) => this.EnableControlsIfAppropriate();

        /// <summary>
        /// Click and hover do the same thing: close any open popup, then show a new help popup at
        /// the button's bounds.
        /// </summary>
        private void helpToolStripButton_Click(object sender, EventArgs e)
        {
            this.CloseTooltip();
            this.tooltip = new Popup(new BaysAndOpeningsTooltip());
            this.tooltip.Show(this, this.helpToolStripButton.Bounds);
        }

        private void helpToolStripButton_MouseHover(object sender, EventArgs e)
        {
            this.CloseTooltip();
            this.tooltip = new Popup(new BaysAndOpeningsTooltip());
            this.tooltip.Show(this, this.helpToolStripButton.Bounds);
        }

        private void helpToolStripButton_MouseLeave(object sender, EventArgs e) => this.CloseTooltip();

        /// <summary>
        /// Safe to call repeatedly: after the first call tooltip is null, and later calls return at
        /// once.
        /// </summary>
        private void CloseTooltip()
        {
            if (this.tooltip == null)
                return;
            this.tooltip.Close();
            this.tooltip.Dispose();
            this.tooltip = null;
        }

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then lets the base class
        /// release the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: toolbar above a scrolling panel that holds the tree. Clicking each
        /// split button's main part runs the "right" or "after" action, and the opening and delete
        /// buttons start disabled until EnableControlsIfAppropriate turns them on.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip = new ToolStrip();
            this.insertBayToolStripSplitButton = new ToolStripSplitButton();
            this.insertBayLeftToolStripMenuItem = new ToolStripMenuItem();
            this.insertBayRightToolStripMenuItem = new ToolStripMenuItem();
            this.insertFramedOpeningToolStripSplitButton = new ToolStripSplitButton();
            this.insertFramedOpeningLeftToolStripMenuItem = new ToolStripMenuItem();
            this.insertFramedOpeningRightToolStripMenuItem = new ToolStripMenuItem();
            this.insertWindowOpeningToolStripSplitButton = new ToolStripSplitButton();
            this.insertWindowOpeningLeftToolStripMenuItem = new ToolStripMenuItem();
            this.insertWindowOpeningRightToolStripMenuItem = new ToolStripMenuItem();
            this.addWideOpeningToolStripMenuItem = new ToolStripButton();
            this.deleteToolStripButton = new ToolStripButton();
            this.buildingSideToolStripComboBox = new ToolStripComboBox();
            this.helpToolStripButton = new ToolStripButton();
            this.panel = new Panel();
            this.wallItemsTreeView = new ControlTreeView();
            this.toolStrip.SuspendLayout();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            this.toolStrip.AllowMerge = false;
            this.toolStrip.GripMargin = new Padding(0);
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[]
            {
            this.insertBayToolStripSplitButton,
            this.insertFramedOpeningToolStripSplitButton,
            this.insertWindowOpeningToolStripSplitButton,
            this.addWideOpeningToolStripMenuItem,
            this.deleteToolStripButton,
            this.buildingSideToolStripComboBox,
            this.helpToolStripButton
            });
            this.toolStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip.Location = new Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new Size(564, 25);
            this.toolStrip.TabIndex = 0;
            this.insertBayToolStripSplitButton.DropDownItems.AddRange(new ToolStripItem[]
            {
            this.insertBayLeftToolStripMenuItem,
            this.insertBayRightToolStripMenuItem
            });
            this.insertBayToolStripSplitButton.Image = Resources.Add16;
            this.insertBayToolStripSplitButton.ImageTransparentColor = Color.Magenta;
            this.insertBayToolStripSplitButton.Name = "insertBayToolStripSplitButton";
            this.insertBayToolStripSplitButton.Size = new Size(58, 22);
            this.insertBayToolStripSplitButton.Text = "Bay";
            this.insertBayToolStripSplitButton.ButtonClick += new EventHandler(this.insertBayAfterToolStripButton_Click);
            this.insertBayLeftToolStripMenuItem.Name = "insertBayLeftToolStripMenuItem";
            this.insertBayLeftToolStripMenuItem.Size = new Size(153, 22);
            this.insertBayLeftToolStripMenuItem.Text = "Insert bay left";
            this.insertBayLeftToolStripMenuItem.Click += new EventHandler(this.insertBayBeforeToolStripButton_Click);
            this.insertBayRightToolStripMenuItem.Name = "insertBayRightToolStripMenuItem";
            this.insertBayRightToolStripMenuItem.Size = new Size(153, 22);
            this.insertBayRightToolStripMenuItem.Text = "Insert bay right";
            this.insertBayRightToolStripMenuItem.Click += new EventHandler(this.insertBayAfterToolStripButton_Click);
            this.insertFramedOpeningToolStripSplitButton.DropDownItems.AddRange(new ToolStripItem[]
            {
            this.insertFramedOpeningLeftToolStripMenuItem,
            this.insertFramedOpeningRightToolStripMenuItem
            });
            this.insertFramedOpeningToolStripSplitButton.Enabled = false;
            this.insertFramedOpeningToolStripSplitButton.Image = Resources.Add16;
            this.insertFramedOpeningToolStripSplitButton.ImageTransparentColor = Color.Magenta;
            this.insertFramedOpeningToolStripSplitButton.Name = "insertFramedOpeningToolStripSplitButton";
            this.insertFramedOpeningToolStripSplitButton.Size = new Size(112, 22);
            this.insertFramedOpeningToolStripSplitButton.Text = "Door opening";
            this.insertFramedOpeningToolStripSplitButton.ButtonClick += new EventHandler(this.insertFramedOpeningAfterToolStripButton_Click);
            this.insertFramedOpeningLeftToolStripMenuItem.Name = "insertFramedOpeningLeftToolStripMenuItem";
            this.insertFramedOpeningLeftToolStripMenuItem.Size = new Size(206, 22);
            this.insertFramedOpeningLeftToolStripMenuItem.Text = "Insert door opening left";
            this.insertFramedOpeningLeftToolStripMenuItem.Click += new EventHandler(this.insertFramedOpeningBeforeToolStripButton_Click);
            this.insertFramedOpeningRightToolStripMenuItem.Name = "insertFramedOpeningRightToolStripMenuItem";
            this.insertFramedOpeningRightToolStripMenuItem.Size = new Size(206, 22);
            this.insertFramedOpeningRightToolStripMenuItem.Text = "Insert door opening right";
            this.insertFramedOpeningRightToolStripMenuItem.Click += new EventHandler(this.insertFramedOpeningAfterToolStripButton_Click);
            this.insertWindowOpeningToolStripSplitButton.DropDownItems.AddRange(new ToolStripItem[]
            {
            this.insertWindowOpeningLeftToolStripMenuItem,
            this.insertWindowOpeningRightToolStripMenuItem
            });
            this.insertWindowOpeningToolStripSplitButton.Enabled = false;
            this.insertWindowOpeningToolStripSplitButton.Image = Resources.Add16;
            this.insertWindowOpeningToolStripSplitButton.ImageTransparentColor = Color.Magenta;
            this.insertWindowOpeningToolStripSplitButton.Name = "insertWindowOpeningToolStripSplitButton";
            this.insertWindowOpeningToolStripSplitButton.Size = new Size(130, 22);
            this.insertWindowOpeningToolStripSplitButton.Text = "Window opening";
            this.insertWindowOpeningToolStripSplitButton.ButtonClick += new EventHandler(this.insertWindowOpeningRightToolStripMenuItem_Click);
            this.insertWindowOpeningLeftToolStripMenuItem.Name = "insertWindowOpeningLeftToolStripMenuItem";
            this.insertWindowOpeningLeftToolStripMenuItem.Size = new Size(223, 22);
            this.insertWindowOpeningLeftToolStripMenuItem.Text = "Insert window opening left";
            this.insertWindowOpeningLeftToolStripMenuItem.Click += new EventHandler(this.insertWindowOpeningLeftToolStripMenuItem_Click);
            this.insertWindowOpeningRightToolStripMenuItem.Name = "insertWindowOpeningRightToolStripMenuItem";
            this.insertWindowOpeningRightToolStripMenuItem.Size = new Size(223, 22);
            this.insertWindowOpeningRightToolStripMenuItem.Text = "Insert window opening right";
            this.insertWindowOpeningRightToolStripMenuItem.Click += new EventHandler(this.insertWindowOpeningRightToolStripMenuItem_Click);
            this.addWideOpeningToolStripMenuItem.Enabled = false;
            this.addWideOpeningToolStripMenuItem.Image = Resources.Add16;
            this.addWideOpeningToolStripMenuItem.ImageTransparentColor = Color.Magenta;
            this.addWideOpeningToolStripMenuItem.Name = "addWideOpeningToolStripMenuItem";
            this.addWideOpeningToolStripMenuItem.Size = new Size(101, 22);
            this.addWideOpeningToolStripMenuItem.Text = "Wide opening";
            this.addWideOpeningToolStripMenuItem.Click += new EventHandler(this.addWideOpeningToolStripMenuItem_Click);
            this.deleteToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.deleteToolStripButton.Enabled = false;
            this.deleteToolStripButton.Image = Resources.Delete16;
            this.deleteToolStripButton.ImageTransparentColor = Color.Magenta;
            this.deleteToolStripButton.Name = "deleteToolStripButton";
            this.deleteToolStripButton.Size = new Size(23, 22);
            this.deleteToolStripButton.Text = "Delete";
            this.deleteToolStripButton.Click += new EventHandler(this.deleteToolStripButton_Click);
            this.buildingSideToolStripComboBox.AutoSize = false;
            this.buildingSideToolStripComboBox.Name = "buildingSideToolStripComboBox";
            this.buildingSideToolStripComboBox.Size = new Size(75, 23);
            this.helpToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.helpToolStripButton.Image = Resources.Help16;
            this.helpToolStripButton.ImageTransparentColor = Color.Magenta;
            this.helpToolStripButton.Name = "helpToolStripButton";
            this.helpToolStripButton.Size = new Size(23, 22);
            this.helpToolStripButton.Click += new EventHandler(this.helpToolStripButton_Click);
            this.helpToolStripButton.MouseLeave += new EventHandler(this.helpToolStripButton_MouseLeave);
            this.helpToolStripButton.MouseHover += new EventHandler(this.helpToolStripButton_MouseHover);
            this.panel.AutoScroll = true;
            this.panel.Controls.Add(this.wallItemsTreeView);
            this.panel.Dock = DockStyle.Fill;
            this.panel.Location = new Point(0, 25);
            this.panel.Margin = new Padding(0);
            this.panel.Name = "panel";
            this.panel.Size = new Size(564, 161);
            this.panel.TabIndex = 1;
            this.wallItemsTreeView.Location = new Point(0, 0);
            this.wallItemsTreeView.Margin = new Padding(0);
            this.wallItemsTreeView.Multiselect = false;
            this.wallItemsTreeView.Name = "wallItemsTreeView";
            this.wallItemsTreeView.SelectedNode = null;
            this.wallItemsTreeView.Size = new Size(564, 161);
            this.wallItemsTreeView.TabIndex = 0;
            this.wallItemsTreeView.NodeSelected += new NodeSelectedEventHandler(this.wallItemsTreeView_NodeSelected);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.ControlLightLight;
            this.Controls.Add(this.panel);
            this.Controls.Add(this.toolStrip);
            this.Name = "WallControl";
            this.Size = new Size(564, 186);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
