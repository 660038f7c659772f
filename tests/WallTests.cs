/*
 * Drives the wall tab of a freshly started MainForm through the private fields of its controls,
 * and checks both the building model and the text of any modal windows that appear. Run starts and
 * disposes one form per test and hands the test the selected building. Wall picks a side through
 * the side combo box. Sel selects a tree row, Press clicks a menu item, and Type pushes an up-down
 * value through its bindings. Actions that may open a dialog go through Modal, which answers each
 * dialog on a timer and returns what it saw. A test must call Wall before it uses Sel, Press or
 * Del on that wall's control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Forms;
using ALTENOR.Presentation;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace ALTENOR.Tests
{
    /// <summary>The "Bays & openings" tab as MainForm builds it.</summary>
    public class WallTests
    {
        /// <summary>
        /// Every test gets its own form, disposed at the end, so model changes never carry over.
        /// The building is read once at the start, so after SetJob it still refers to the old job's
        /// building.
        /// </summary>
        private static void Run(Action<MainForm, Building> test)
        {
            using (MainForm form = StartTests.Start("sales", "sales"))
            {
                test(form, F<JobPresentation>(form, "jobPresentation").SelectedBuilding);
            }
        }

        /// <summary>
        /// Thin wrapper over LoginDriver.Field, used to reach controls and presenters by their
        /// field names.
        /// </summary>
        private static T F<T>(object owner, string name) => LoginDriver.Field<T>(owner, name);

        /// <summary>
        /// Every opening made here is 1 wide, and Top defaults to 2, in the same metric units as
        /// the building's widths.
        /// </summary>
        private static FramedOpening Op(double offset, double top = 2) => new FramedOpening { Offset = offset, Width = 1, Top = top };

        /// <summary>
        /// Rounds to four places so values converted from feet compare exactly with literals such
        /// as 0.4572 (1' 6"). ToArray lets Assert.Equal compare the values element by element.
        /// </summary>
        private static double[] R(IEnumerable<double> values) => values.Select(v => Math.Round(v, 4)).ToArray();

        private static WallControl Wall(MainForm form, Side side)
        {
            // The combo box belongs to the control shown before the switch. Casting the Side works
            // only because the items are in the enum's order (Left Front Right Back), which
            // SideBoxFollowsSelectedSide checks.
            F<ToolStripComboBox>(Shown(form, "wall"), "buildingSideToolStripComboBox").SelectedIndex = (int)side;
            // Read again because changing the side replaces the control the wall dock shows.
            return (WallControl)Shown(form, "wall");
        }

        /// <summary>
        /// Takes the first child of the named DockContent, which holds a single control.
        /// </summary>
        private static Control Shown(MainForm form, string tab) => F<DockContent>(form, tab + "DockContent").Controls[0];

        private static ControlTreeView Tree(WallControl w) => F<ControlTreeView>(w, "wallItemsTreeView");

        private static T Sel<T>(WallControl w, int bay, int child = -1) where T : Control
        {
            // bay indexes the top-level rows. child -1 selects the bay row itself, and any other
            // value selects that child row (an opening) under the bay.
            ControlTreeNode node = Tree(w).Nodes[bay];
            Tree(w).SelectedNode = child < 0 ? node : node.Children[child];
            // The cast doubles as a check: it throws if the selected row is not of the expected
            // kind.
            return (T)Tree(w).SelectedNode.Control;
        }

        /// <summary>
        /// "insertBayRight" becomes insertBayRightToolStripMenuItem.
        /// </summary>
        private static void Press(WallControl w, string item) => F<ToolStripItem>(w, item + "ToolStripMenuItem").PerformClick();

        private static string Lbl(Control row, string label) => F<Label>(row, label + "Label").Text;

        /// <summary>Sets an up-down and leaves it, so its binding writes.</summary>
        private static void Type(Control row, string name, double value)
        {
            // Setting the value alone would reach the model only once focus leaves the box.
            // Writing every binding now makes any refusal dialog open inside the caller's Modal.
            Box(row, name).MetricValue = value;
            Box(row, name).DataBindings.Cast<Binding>().ToList().ForEach(binding => binding.WriteValue());
        }

        /// <summary>Answers the modal windows the action opens (message boxes are forms on Mono).</summary>
        private static string Modal(Action act, DialogResult result = DialogResult.OK)
        {
            // Each entry holds the form's type name, its title and the values of its private
            // string fields, so callers can match either a dialog's type (ConfirmMergeBayDialog)
            // or its message text. If no dialog appears, the result is an empty string.
            List<string> shown = new List<string>();
            // A WinForms timer ticks on the UI thread, so it still fires while a modal loop
            // started by act pumps messages. Disposing it at the end of the using block stops it.
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    // The DialogResult.None filter stops a closing form from being recorded twice.
                    // ToArray takes a snapshot because closing forms leave OpenForms.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && f.DialogResult == DialogResult.None).ToArray())
                    {
                        shown.Add(form.GetType().Name + "|" + form.Text + "|" + string.Join("|", form.GetType()
                            .GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(form))));
                        // Setting DialogResult on a modal form closes it with that answer.
                        form.DialogResult = result;
                    }
                };
                timer.Start();
                act();
            }
            return string.Join("\n", shown);
        }

        /// <summary>
        /// Items with empty text still add a separator, which is why expected strings such as
        /// "Bay|Left|" end with "|".
        /// </summary>
        private static string Enabled(WallControl w) => string.Join("|", F<ToolStrip>(w, "toolStrip").Items.Cast<ToolStripItem>().Where(i => i.Enabled).Select(i => i.Text));

        private static void Del(WallControl w) => F<ToolStripItem>(w, "deleteToolStripButton").PerformClick();

        private static MeasurementUpDown Box(Control row, string name) => F<MeasurementUpDown>(row, name + "UpDown");

        private static void SetBays(EndWall w, params double[] widths)
        {
            // The building width is set to the sum of the bays, e.g. 1.524 + 6.096 + 1.524 =
            // 9.144, so the new bays span the end wall exactly.
            w.Building.Width = widths.Sum();
            w.EndWallBays.Clear();
            widths.ToList().ForEach(width => w.EndWallBays.Add(new EndWallBay(width)));
        }

        [Fact]
        public void SideBoxFollowsSelectedSide() => Run((form, b) =>
        {
            var leftBox = F<ToolStripComboBox>(F<WallControl>(form, "leftWallControl"), "buildingSideToolStripComboBox");
            Assert.Equal("Left Front Right Back", string.Join(" ", leftBox.Items.Cast<object>()));
            Assert.Same(F<WallControl>(form, "frontWallControl"), Wall(form, Side.Front));
            Assert.Same(F<CanopiesControl>(form, "frontWallCanopiesControl"), Shown(form, "wallCanopies"));
            // Changing the side on the presenter also updates the combo box of a wall control that
            // is not being shown.
            F<JobPresentation>(form, "jobPresentation").SelectedBuildingSide = Side.Back;
            Assert.Equal("Back", leftBox.SelectedItem.ToString());
        });

        [Fact]
        public void TreeRowsSelectionAndReadOnly() => Run((form, b) =>
        {
            b.LeftWall.Bays[1].FramedOpenings.Add(Op(1));
            var w = Wall(form, Side.Left);
            var tree = Tree(w);
            Assert.Equal("Bay 1: Bay 2:", string.Join(" ", tree.Nodes.Select(node => Lbl(node.Control, "bayId"))));
            Assert.Equal("Opening 1:", Lbl(tree.Nodes[1].Children.Single().Control, "openingId"));
            // With no row selected, only adding a bay and the side combo are enabled.
            Assert.Equal("Bay|Left|", Enabled(w));

            // Entering a row's box selects the row.
            var bay = (BayControl)tree.Nodes[0].Control;
            // Focusing a box inside a row selects that row, which enables the opening and delete
            // items.
            Box(bay, "elevation").Focus();
            Assert.True(bay.Selected);
            Assert.Equal("Bay|Door opening|Window opening|Wide opening|Delete|Left|", Enabled(w));
            Sel<FramedOpeningControl>(w, 1, 0);
            Assert.False(bay.Selected);

            var front = Wall(form, Side.Front);
            ((SideWallBay)b.FrontWall.Bays[0]).IsInset = true;
            Sel<BayControl>(front, 0);
            Assert.Equal("Bay|Delete|Front|", Enabled(front));
            F<JobPresentation>(form, "jobPresentation").Job.Locked = true;
            Assert.Equal("Front|", Enabled(front));
            // The left wall's row also becomes read-only, so locking affects walls that are not
            // shown.
            Assert.True(Box(bay, "bayWidth").ReadOnly);
        });

        [Fact]
        public void InsertBayTriedOnACloneFirst() => Run((form, b) =>
        {
            var front = Wall(form, Side.Front);
            Sel<BayControl>(front, 0);
            // 13' 4" cannot hold two 10' bays, nor may an opening end outside its bay.
            Assert.Contains("not wide enough to be split", Modal(() => Press(front, "insertBayRight")));
            // At 60' there are three 20' roof bays. The opening then spans 3.5 to 4.5, past the
            // 3.048 end of a 10' half, so the split is refused.
            b.Length = 18.288;
            b.FrontWall.Bays[0].FramedOpenings.Add(Op(3.5));
            Assert.Contains("framed opening constraints", Modal(() => Press(front, "insertBayRight")));
            b.FrontWall.Bays[0].FramedOpenings.Clear();
            Press(front, "insertBayRight");
            // Only the first bay was split, 6.096 into two halves of 3.048.
            Assert.Equal(new[] { 3.048, 3.048, 6.096, 6.096 }, R(b.RoofBays.Select(r => r.Width)));
            // The new right half is the row left selected.
            Assert.Same(b.RoofBays[1].FrontBay, ((BayControl)Tree(front).SelectedNode.Control).Bay);
            Assert.Equal("Bay 4:", Lbl(Tree(front).Nodes[3].Control, "bayId"));

            // The back wall runs the other way.
            var back = Wall(form, Side.Back);
            Sel<BayControl>(back, 0);
            Press(back, "insertBayLeft");
            // The back wall's first row is the last roof bay, so inserting to its left adds
            // RoofBays[4], the fifth and last.
            Assert.Same(b.RoofBays[4].BackBay, ((BayControl)Tree(back).SelectedNode.Control).Bay);
        });

        [Fact]
        public void InsertDoorAndWindowInTheFreeSpan() => Run((form, b) =>
        {
            // Each opening below contributes four values (offset, width, top, sill), so the twelve
            // values are two doors in bay 0 and one window in bay 1.
            b.Width = 10;
            var w = Wall(form, Side.Left);
            Sel<BayControl>(w, 0);
            Press(w, "insertFramedOpeningRight");
            Press(w, "insertFramedOpeningRight");
            Sel<BayControl>(w, 1);
            Press(w, "insertWindowOpeningLeft");
            // 1' 6" from the corner and between openings; the second door is rounded down to 5'.
            Assert.Equal(new[] { 0.4572, 2.4384, 2.4384, 0, 3.3528, 1.524, 2.4384, 0, 0, 0.9144, 1.8288, 0.9144 },
                R(b.LeftWall.Bays.SelectMany(bay => bay.FramedOpenings).SelectMany(o => new[] { o.Offset, o.Width, o.Top, o.SillHeight })));
            // The inserted window ends up as the selected row.
            Assert.Same(b.LeftWall.Bays[1].FramedOpenings[0], ((FramedOpeningControl)Tree(w).SelectedNode.Control).FramedOpening);
        });

        [Theory]
        [InlineData("wall", "open wall")]
        [InlineData("bay", "open bay")]
        [InlineData("", "not enough free space")]
        public void InsertOpeningIsRefused(string open, string message) => Run((form, b) =>
        {
            var w = Wall(form, Side.Left);
            Sel<BayControl>(w, 0);
            // The bay gets one door first. In the "" case that door leaves no room for the window.
            Press(w, "insertFramedOpeningRight");
            b.SetWallOpen(b.LeftWall, open == "wall");
            b.LeftWall.Bays[0].IsOpen = open == "bay";
            Sel<FramedOpeningControl>(w, 0, 0);
            Assert.Contains(message, Modal(() => Press(w, "insertWindowOpeningLeft")));
            // After a refusal, only the first door remains.
            Assert.Single(b.LeftWall.Bays[0].FramedOpenings);
        });

        [Theory]
        [InlineData(null, 1, "", null)]
        [InlineData(null, 1, "side", "side wall")]
        [InlineData(null, 1, "wall", "open wall")]
        [InlineData(null, 1, "bay", "open bay")]
        [InlineData(null, 1, "wide", "already")]
        [InlineData(null, 1, "framed", "framed openings")]
        [InlineData(new[] { 2.048, 5.048, 2.048 }, 1, "", "wider than 20' 0\"")]
        [InlineData(new[] { 1.0, 25.0, 1.0 }, 1, "", "at most 80' 0\"")]
        [InlineData(new[] { 6.096, 3.048 }, 0, "", "left side")]
        [InlineData(new[] { 3.048, 6.096 }, 1, "", "right side")]
        [InlineData(null, 1, "low", "enough room")]
        public void AddWideOpeningOrRefusal(double[] widths, int selected, string change, string message) => Run((form, b) =>
        {
            // "low" brings the front and back eaves down to 10' (3.048).
            b.FrontWall.EaveHeight = b.BackWall.EaveHeight = change == "low" ? 3.048 : 4.2672;
            // The default layout is 5', 20', 5' with the centre bay selected.
            SetBays(b.LeftWall, widths ?? new[] { 1.524, 6.096, 1.524 });
            var bay = b.LeftWall.EndWallBays[selected];
            // The assignment yields the new WideOpening, so before holds it only for "wide". After
            // a refusal, Assert.Same shows the bay's wide opening is unchanged.
            var before = change == "wide" ? bay.WideOpening = new WideOpening() : null;
            b.SetWallOpen(b.LeftWall, change == "wall");
            bay.IsOpen = change == "bay";
            if (change == "framed")
                bay.FramedOpenings.Add(Op(1));
            // "side" turns to the front wall, where wide openings are refused.
            var w = Wall(form, change == "side" ? Side.Front : Side.Left);
            Sel<BayControl>(w, selected);
            if (message != null)
            {
                Assert.Contains(message, Modal(() => Press(w, "addWideOpening")));
                Assert.Same(before, bay.WideOpening);
                return;
            }
            Press(w, "addWideOpening");
            var row = (WideOpeningControl)Tree(w).SelectedNode.Control;
            Assert.Same(bay.WideOpening, row.WideOpening);
            // A successful wide opening shows its type and a 10' 0" height.
            Assert.Equal("LH/RH/WC/C 10' 0\"", Lbl(row, "typeValue") + " " + Lbl(row, "heightValue"));
        });

        [Fact]
        public void DeleteOpeningsAndEndBay() => Run((form, b) =>
        {
            EndWall left = b.LeftWall;
            left.Bays[1].FramedOpenings.Add(Op(1));
            left.Bays[1].FramedOpenings.Add(Op(3));
            left.EndWallBays[1].WideOpening = new WideOpening();
            var w = Wall(form, Side.Left);
            Sel<FramedOpeningControl>(w, 1, 1);
            Del(w);
            // Deleting the second opening shifts the rows, so child 1 is now the wide opening.
            Sel<WideOpeningControl>(w, 1, 1);
            Del(w);
            Assert.Null(left.EndWallBays[1].WideOpening);
            // Focus stays in the width box; its new range is no edit.
            Box(Tree(w).Nodes[0].Control, "bayWidth").Focus();
            Assert.Equal("", Modal(() => Del(w)));
            // The remaining bay takes bay 0's 4.572, giving 9.144, and its opening moves by the
            // same amount, from 1 to 5.572.
            Assert.Equal(new[] { 9.144, 5.572 }, R(new[] { left.Bays.Single().Width, left.Bays[0].FramedOpenings.Single().Offset }));
            Assert.Contains("at least one bay must remain", Modal(() => Del(w)));
        });

        // Yes: into the left bay, No: the right; openings on the other side stay in place.
        [Theory]
        [InlineData(DialogResult.Yes, 8.128, 5.064, 1)]
        [InlineData(DialogResult.No, 8.128, 1, 5.064)]
        [InlineData(DialogResult.Cancel, 4.064, 1, 1)]
        [InlineData(DialogResult.OK, 6.096, 1, 1)]
        public void DeleteSideWallBayThroughItsRoofBay(DialogResult result, double merged, double backOffset, double frontOffset) => Run((form, b) =>
        {
            bool first = result == DialogResult.OK;
            // The OK case uses three 20' bays, where merging would exceed the maximum. The other
            // cases use three 4.064 bays and delete the middle one.
            b.Length = first ? 18.288 : 12.192;
            FramedOpening back = Op(1), front = Op(1);
            b.RoofBays[0].BackBay.FramedOpenings.Add(back);
            // A refused merge moves no opening of the bay it would have merged into.
            b.RoofBays[first ? 1 : 2].FrontBay.FramedOpenings.Add(front);
            var w = Wall(form, Side.Front);
            Sel<BayControl>(w, first ? 0 : 1);
            // The dialog is answered with result. OK expects the refusal message, and the other
            // answers expect the confirmation dialog.
            Assert.Contains(first ? "exceed the maximum" : "ConfirmMergeBayDialog", Modal(() => Del(w), result));
            // A merge gives 4.064 + 4.064 = 8.128, Cancel leaves 4.064, and the refused merge
            // leaves 6.096.
            Assert.Equal(merged, b.RoofBays.Max(r => r.Width), 6);
            // An opening in the bay that grows on its start side moves by 4.064, e.g. 1 + 4.064 =
            // 5.064.
            Assert.Equal(new[] { backOffset, frontOffset }, R(new[] { back.Offset, front.Offset }));
        });

        [Fact]
        public void EditBayWidthElevationAndOpen() => Run((form, b) =>
        {
            var w = Wall(form, Side.Left);
            var row = Sel<BayControl>(w, 0);
            var width = Box(row, "bayWidth");
            Type(row, "bayWidth", 3.048);
            // The wall is 9.144 wide, so the other bay grows to 9.144 - 3.048 = 6.096.
            Assert.Equal(new[] { 3.048, 6.096 }, R(b.LeftWall.Bays.Select(bay => bay.Width)));
            // The box shows feet: 6.096 m is 20'.
            Assert.Equal(20m, Box(Tree(w).Nodes[1].Control, "bayWidth").Value);

            // Focus sets the range the other bays allow; leaving clears it.
            width.Focus();
            // The other bay must keep at least 1', so the maximum is 9.144 - 0.3048 = 8.8392.
            Assert.Equal(new[] { 0.3048, 8.8392 }, R(new[] { width.MetricMin, width.MetricMax }));
            var elevation = Box(row, "elevation");
            elevation.Focus();
            Assert.Equal(double.PositiveInfinity, width.MetricMax);
            // Elevation can be at most the bay width less 2' (0.6096).
            Assert.Equal(3.048 - 0.6096, elevation.MetricMax, 6);
            Type(row, "elevation", 1);
            F<CheckBox>(row, "isOpenCheckBox").Checked = true;
            Assert.Equal("1 True", b.LeftWall.Bays[0].Elevation + " " + b.LeftWall.Bays[0].IsOpen);

            // The bays beside a centre bay share its change alike.
            SetBays(b.LeftWall, 3, 3.144, 3);
            Type(Sel<BayControl>(w, 1), "bayWidth", 4.144);
            // Adding 1 to the centre bay takes 0.5 from each neighbour: 3 - 0.5 = 2.5.
            Assert.Equal(new[] { 2.5, 4.144, 2.5 }, R(b.LeftWall.Bays.Select(bay => bay.Width)));
        });

        [Fact]
        public void NewLengthKeepsRoofBaysWithinTheirLimits() => Run((form, b) =>
        {
            var w = Wall(form, Side.Front);
            b.Length = 30.48; // 100': three bays would be 33.3' each, over 30'
            // Four 25' bays make up the 100'.
            Assert.Equal(new[] { 25.0, 25, 25, 25 }, R(Tree(w).Nodes.Select(node => (double)Box(node.Control, "bayWidth").Value)));
            b.Length = 6.096; // 20': four would be 5' each, under 10'
            // Two 10' bays make up the 20'.
            Assert.Equal(new[] { 3.048, 3.048 }, R(b.RoofBays.Select(r => r.Width)));
        });

        [Fact]
        public void RowsTakeTheUnitsOfANewJob() => Run((form, b) =>
        {
            var w = Wall(form, Side.Left);
            b.LeftWall.Bays[0].FramedOpenings.Add(Op(1));
            var jp = F<JobPresentation>(form, "jobPresentation");
            Job job = new Job { Customer = new Customer(), SalesPerson = jp.Job.SalesPerson, MeasurementsSystem = MeasurementsSystem.Metric };
            job.SitePerson = job.Customer;
            job.Buildings.Add(new JobBuilding(BuildingFactory.CreateDefaultBuilding()));
            job.Buildings[0].Building.LeftWall.Bays[0].FramedOpenings.Add(Op(1));
            // The new job is metric, and the existing rows switch to metres: 4.572 and 1.
            jp.SetJob(job, null, true);
            Assert.Equal(new[] { 4.572, 1 }, R(new[] { Box(Tree(w).Nodes[0].Control, "bayWidth"), Box(Tree(w).Nodes[0].Children[0].Control, "offset") }.Select(box => (double)box.Value)));
        });

        [Theory]
        [InlineData(Side.Front, 9.144, "other bays have width constraints")]
        [InlineData(Side.Left, 5.572, "constrained by the roof")]
        [InlineData(Side.Right, 4, "ValidationMessagesDialog")]
        public void BayWidthIsRefused(Side side, double value, string message) => Run((form, b) =>
        {
            // A tall opening at offset 0 in the left wall's second bay, and a parapet on the right
            // wall's second bay, provide the constraints that refuse the change.
            b.LeftWall.Bays[1].FramedOpenings.Add(Op(0, 3.9));
            b.RightWall.Bays[1].ParapetHeight = 2;
            var w = Wall(form, side);
            var row = Sel<BayControl>(w, 0);
            var widths = b.GetWall(side).Bays.Select(bay => bay.Width).ToArray();
            Assert.Contains(message, Modal(() => Type(row, "bayWidth", value)));
            // After a refusal, the model's widths are unchanged and the box goes back to the
            // model's value.
            Assert.Equal(widths, b.GetWall(side).Bays.Select(bay => bay.Width));
            Assert.Equal(widths[0], Box(row, "bayWidth").MetricValue);
        });

        [Fact]
        public void EditOpeningAndPickADoor() => Run((form, b) =>
        {
            var w = Wall(form, Side.Left);
            Sel<BayControl>(w, 0);
            Press(w, "insertFramedOpeningRight");
            var row = (FramedOpeningControl)Tree(w).SelectedNode.Control;
            var door = row.FramedOpening;
            var doors = row.DoorTypeComboBox;
            // Models are marked up by the dealer's and sales person's layers: 1.05 x 1.04 x 1.02.
            Assert.Equal("No door|Standard door|Walk-in door|Roll-up door|Walk door (not available for this size)|Roll-up door ($1,280.92)",
                string.Join("|", doors.Items.Cast<object>()));
            doors.SelectedIndex = 5;
            // The price shown, 1150 × 1.05 × 1.04 × 1.02 = 1280.92, is the marked-up cost, while
            // the door stores the model's cost of 1150.
            Assert.Equal("Standard Roll-up door 1150", door.DoorType + " " + door.Door.Name + " " + door.Door.Cost);
            door.Door.Cost = 1000; // priced before the model's price changed
            // Focusing the combo box does not reprice a door that is already chosen.
            doors.Focus();
            Assert.Equal(1000, door.Door.Cost);
            doors.SelectedIndex = 2;
            Assert.Equal(DoorType.WalkIn, door.DoorType);
            Assert.Null(door.Door);
            // A walk-in door removes the Door and disables the sill height.
            Assert.False(Box(row, "sillHeight").Enabled);

            var offset = Box(row, "offset");
            offset.Focus();
            // The opening must stay 1' 6" (0.4572) from the corner.
            Assert.Equal(new[] { 0.4572, 2.1336 }, R(new[] { offset.MetricMin, offset.MetricMax }));
            offset.Controls.OfType<TextBox>().Single().Text = "3"; // typed in feet
            // "3" typed in feet is stored as 0.9144.
            offset.DataBindings[0].WriteValue();
            var top = Box(row, "height");
            top.Focus();
            // The roof is 10' at the back corner, 10' 9" over the opening's left edge.
            Assert.Equal(new[] { 0.3048, 3.2766 }, R(new[] { top.MetricMin, top.MetricMax }));
            Type(row, "height", 3.2);
            // At offset 0.5 the roof is lower than the 3.2 top, so the move is refused and both
            // the model and the box keep 0.9144.
            Assert.Contains("constrained by the roof", Modal(() => Type(row, "offset", 0.5)));
            Assert.Equal(new[] { 0.9144, 0.9144 }, R(new[] { door.Offset, offset.MetricValue }));
            Box(row, "width").Focus();
            Assert.Equal(3.6576, Box(row, "width").MetricMax, 6);
            Type(row, "width", 2);
            var type = F<ComboBox>(row, "framedOpeningTypeComboBox");
            type.SelectedValue = FramedOpeningType.JambsOnly;
            type.DataBindings[0].WriteValue();
            Assert.Equal(FramedOpeningType.JambsOnly, door.FramedOpeningType);
            F<Button>(row, "centerButton").PerformClick();
            // Centring in the 4.572 bay gives (4.572 - 2) / 2 = 1.286 on each side.
            Assert.Equal(new[] { 1.286, 2, 1.286 }, R(new[] { door.Offset, door.Width, offset.MetricValue }));
        });

        [Fact]
        public void ReusedOpeningRowTakesTheNewOpening() => Run((form, b) =>
        {
            var w = Wall(form, Side.Left);
            Sel<BayControl>(w, 0);
            Press(w, "insertWindowOpeningRight");
            Press(w, "insertFramedOpeningRight");
            var window = Sel<FramedOpeningControl>(w, 0, 0);
            F<JobPresentation>(form, "jobPresentation").Job.Locked = true;
            // Locking and then unlocking refreshes the enabled state of every row.
            F<JobPresentation>(form, "jobPresentation").Job.Locked = false;
            Assert.False(window.DoorTypeComboBox.Enabled);
            Del(w);
            // After the window is deleted, the row at (0, 0) now shows the door.
            var row = Sel<FramedOpeningControl>(w, 0, 0);
            Assert.Equal("0 False True", row.FramedOpening.SillHeight + " " + Box(row, "sillHeight").Enabled + " " + row.DoorTypeComboBox.Enabled);
            // The price list is rebuilt for the door.
            Assert.Contains("Roll-up door ($1,280.92)", row.DoorTypeComboBox.Items.Cast<object>().Select(i => i.ToString()));
        });

        [Fact]
        public void TypedValueIsHeldToTheLimitsSetOnEnter() => Run((form, b) =>
        {
            var w = Wall(form, Side.Left);
            Sel<BayControl>(w, 0);
            Press(w, "insertFramedOpeningRight");
            var row = (FramedOpeningControl)Tree(w).SelectedNode.Control;
            var offset = Box(row, "offset");
            offset.Focus();
            offset.Controls.OfType<TextBox>().Single().Text = "10"; // the door would pass the bay's end
            // Focus leaves the box before the write, and the value is still held to the maximum of
            // 2.1336 that was set when focus entered.
            Box(row, "width").Select(); // as Tab does
            offset.DataBindings[0].WriteValue();
            Assert.Equal(2.1336, row.FramedOpening.Offset, 4);
        });

        [Fact]
        public void HelpShowsWhatTheButtonsDo() => Run((form, b) =>
        {
            var w = Wall(form, Side.Left);
            F<ToolStripItem>(w, "helpToolStripButton").PerformClick();
            Popup popup = F<Popup>(w, "tooltip");
            Assert.True(popup.Visible);
            // The help text lists the toolbar buttons in toolbar order.
            Assert.Matches("(?s)^Bay:.*Door opening:.*Window opening:.*Wide opening:.*Delete:", F<Label>(((ToolStripControlHost)popup.Items[0]).Control, "textLabel").Text);
            // Left open, Mono's finalizer would dispose its control off the UI thread.
            popup.Dispose();
        });
    }
}
