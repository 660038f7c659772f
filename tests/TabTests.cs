/*
 * Drives each docked tab of a logged-in MainForm through its own controls and checks that the job,
 * the status bar, the title and the other tabs follow, and that model changes flow back into the
 * controls. Controls are reached by private field name through LoginDriver.Field, or by the member
 * their first data binding names. Edits are made as a user would make them, by focusing, typing
 * and leaving the box. Modal windows are answered from a 50 ms WinForms timer, whose ticks keep
 * arriving while a dialog runs its own message loop. Saving goes through MainForm's IJobSaver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ALTENOR.Data;
using ALTENOR.Drawing;
using ALTENOR.Forms;
using ALTENOR.Presentation;
using ALTENOR.Validation;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;
using static ALTENOR.Validation.ValidationErrorCode;

namespace ALTENOR.Tests
{
    /// <summary>The job's dock tabs as MainForm docks them, in a window of its own per test.</summary>
    public class TabTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test logs in and gets its own window,
        /// which Dispose closes.
        /// </summary>
        private readonly MainForm form = StartTests.Start("sales", "sales");
        /// <summary>
        /// These read the form's field on every use rather than caching it, so after a save they
        /// return what the window holds then.
        /// </summary>
        private JobPresentation Jp => Tab<JobPresentation>("jobPresentation");
        private Building Building => Jp.SelectedBuilding;

        private CustomerInfoControl CustomerTab => Tab<CustomerInfoControl>("customerInfoControl");
        private BuildingSiteControl SiteTab => Tab<BuildingSiteControl>("buildingSiteControl");
        private JobInfoControl JobTab => Tab<JobInfoControl>("jobInfoControl");
        private BuildingStructureControl StructureTab => Tab<BuildingStructureControl>("buildingStructureControl");
        private BuildingOptionsControl OptionsTab => Tab<BuildingOptionsControl>("buildingOptionsControl");
        private BuildingColorsControl ColorsTab => Tab<BuildingColorsControl>("buildingColorsControl");
        private AccessoriesControl AccessoriesTab => Tab<AccessoriesControl>("accessoriesControl");
        private CanopiesControl LeftCanopiesTab => Tab<CanopiesControl>("leftWallCanopiesControl");

        /// <summary>
        /// One box per wall; the tests treat index 1 as the front wall and index 3 as the back
        /// wall.
        /// </summary>
        private CheckBox[] WallBoxes => F<CheckBox[]>(Tab<Control>("wallsConfigurationControl"), "wallOpenCheckBoxes");

        public void Dispose() => form.Dispose();
        private static T F<T>(object owner, string name) => LoginDriver.Field<T>(owner, name);
        private T Tab<T>(string name) => F<T>(form, name);

        /// <summary>
        /// Searches only the tab's direct children; Single fails the test when no control, or more
        /// than one, is bound to the member.
        /// </summary>
        private static T Bound<T>(Control tab, string member) where T : Control =>
            tab.Controls.OfType<T>().Single(c => c.DataBindings.Count > 0 && c.DataBindings[0].BindingMemberInfo.BindingField == member);

        private static TextBox Box(Control tab, string member) => Bound<TextBox>(tab, member);
        private static MeasurementUpDown UpDown(Control tab, string member) => Bound<MeasurementUpDown>(tab, member);

        /// <summary>Types into the tab's box of the member and leaves it, so its binding takes the text.</summary>
        private static void Type(Control tab, string member, string text)
        {
            // Focusing first and then moving focus to the next control raises the box's
            // validation, which is when a binding with the default update mode writes the text
            // into the model; DoEvents then runs the queued focus and change messages.
            Control box = Bound<Control>(tab, member);
            box.Focus();
            box.Text = text;
            box.Parent.SelectNextControl(box, true, true, true, true);
            Application.DoEvents();
        }

        /// <summary>
        /// The method is looked up on the object's runtime type, so private handlers of the form
        /// and inherited protected members such as OnClick can be called directly.
        /// </summary>
        private static void Invoke(object owner, string method, params object[] arguments) =>
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, arguments);

        /// <summary>Answers each modal window but the progress bar until disposed.</summary>
        private static Timer Answer(Action<Form> answer)
        {
            Timer timer = new Timer { Interval = 50 };
            // Every tick answers all visible modal forms, so a dialog still open at the next tick
            // is answered again; the progress window is left to close by itself.
            timer.Tick += delegate { Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal && !(f is ProgressBarForm)).ToList().ForEach(answer); };
            timer.Start();
            return timer;
        }

        private bool IsActive(string name) => Tab<DockContent>(name).Pane.ActiveContent == Tab<DockContent>(name);

        /// <summary>Saves as MainForm's IJobSaver; the window then holds a revision of the server's copy.</summary>
        private void Save() => Assert.True(((IJobSaver)form).SaveJob(false));

        [Fact]
        public void CustomerTabEditsTheCustomerAndTheStatusBarFollows()
        {
            Type(CustomerTab, "FirstName", "John");
            Type(CustomerTab, "LastName", "Smith");
            // The zip goes into the customer's Address, and FullName joins the first and last
            // names with a space.
            Type(CustomerTab, "Phone", "555-1000");
            Type(CustomerTab, "ZipCode", "30301");
            var customer = Jp.Job.Customer;
            Assert.Equal(new[] { "John Smith", "555-1000", "30301" }, new[] { customer.FullName, customer.Phone, customer.Address.ZipCode });
            Assert.Equal("John Smith", Tab<ToolStripStatusLabel>("customerStatusLabel").Text);

            // A change made on the model must reach both the bound box and the customer status
            // label.
            customer.LastName = "Smyth";
            Assert.Equal("Smyth", Box(CustomerTab, "LastName").Text);
            Assert.Equal("John Smyth", Tab<ToolStripStatusLabel>("customerStatusLabel").Text);
        }

        [Fact]
        public void SiteTabIsTheCustomerOrASitePersonOfItsOwn()
        {
            Job job = Jp.Job;
            BuildingSiteControl tab = SiteTab;
            CheckBox same = F<CheckBox>(tab, "sameAsCustomerCheckBox");
            Type(CustomerTab, "FirstName", "John");
            // The site tab is brought forward before its boxes are read.
            Tab<DockContent>("buildingSiteDockContent").Show();
            Assert.Equal("John", Box(tab, "FirstName").Text);
            // While the site person is the customer, the site tab shows the customer's name in a
            // read-only box.
            Assert.True(Box(tab, "FirstName").ReadOnly);

            // Unticking gives the site its own person: the customer keeps John, and the site zip
            // 80202 is looked up as Denver.
            same.Checked = false;
            Type(tab, "FirstName", "Sue");
            Type(tab, "ZipCode", "80202");
            Assert.Equal(new[] { "Sue", "John", "Denver" }, new[] { job.SitePerson.FirstName, job.Customer.FirstName, job.SiteZipCodeData.City });

            // Ticking again makes SitePerson the very Customer object, so Sue is dropped and John
            // is shown.
            same.Checked = true;
            Assert.Same(job.Customer, job.SitePerson);
            Assert.Equal("John", Box(tab, "FirstName").Text);
        }

        [Theory]
        [InlineData("30301", "Atlanta", "Atlanta, GA")]
        [InlineData("99501", "Anchorage", "Anchorage, AK (not yet serviceable)")]
        [InlineData("12345", null, "Unknown zip code")]
        [InlineData("", null, "")]
        public void SiteZipCodeIsLookedUpOnTheServer(string zipCode, string city, string shown)
        {
            // The zip is first set to another value so each case is a real change; typing on the
            // customer tab sets the site zip because the site person is the customer by default.
            // The cases are a serviced zip, one not yet serviced, an unknown one that yields no
            // zip data, and an empty box, which must clear both the city and the label.
            Type(CustomerTab, "ZipCode", "73301");
            Type(CustomerTab, "ZipCode", zipCode);
            Assert.Equal(city, Jp.Job.SiteZipCodeData?.City);
            Assert.Equal(shown, F<Label>(SiteTab, "zipCodeInfoLabel").Text);
        }

        [Fact]
        public void JobTabEditsTheJob()
        {
            // The job number box is read-only, and the change order is kept in the job's
            // ChangeOrderCollection.
            Assert.True(Box(JobTab, "JobNumber").ReadOnly);
            Type(JobTab, "ProjectName", "Barn");
            Type(JobTab, "NotesToCustomer", "Thanks");
            Type(JobTab, "NotesToAdmin", "Rush");
            Type(JobTab, "ChangeOrder", "CO-1");
            Job job = Jp.Job;
            Assert.Equal(new[] { "Barn", "Thanks", "Rush", "CO-1" }, new[] { job.ProjectName, job.NotesToCustomer, job.NotesToAdmin, job.ChangeOrderCollection.ChangeOrder });

            // The binding runs both ways: the model's change order shows in the box.
            job.ChangeOrderCollection.ChangeOrder = "CO-2";
            Assert.Equal("CO-2", Box(JobTab, "ChangeOrder").Text);
        }

        [Fact]
        public void BuildingTabSetsProfileAndSizeAndTheWindowFollows()
        {
            // The drawing is kept from before the edits so the test can check that a new one
            // replaced it.
            SceneDrawing drawing = Tab<ViewWithAngleControl>("viewControl").Drawing;
            ComboBox profile = Bound<ComboBox>(StructureTab, "FrameProfile");
            // The combo holds NamedObject items, so the profile is chosen by value rather than by
            // text or position.
            profile.SelectedIndex = profile.Items.Cast<NamedObject<FrameProfile>>().ToList().FindIndex(o => o.Value == FrameProfile.SingleSlope);
            UpDown(StructureTab, "Width").Value = 35;
            UpDown(StructureTab, "Length").Value = 50;
            Application.DoEvents();
            Assert.Equal(FrameProfile.SingleSlope, Building.FrameProfile);
            // Sizes are typed in feet and kept in metres: 35 ft is 10.668 m and 50 ft is 15.24 m.
            // The front wall's bays add up to the length and the left wall's to the width;
            // rounding to six places drops floating-point residue.
            Assert.Equal(new[] { 10.668, 15.24, 15.24, 10.668 }, new[] { Building.Width, Building.Length,
                Building.FrontWall.Bays.Sum(b => b.Width), Building.LeftWall.Bays.Sum(b => b.Width) }.Select(v => Math.Round(v, 6)));
            // With a single slope the title gives one eave height, 10', instead of a pair.
            Assert.Equal("Quote #Unassigned - 35' x 50' x 10'  3:12 - DORVERIO", form.Text);
            Assert.NotSame(drawing, Tab<ViewWithAngleControl>("viewControl").Drawing);

            // 12.192 m set on the model shows as 40 ft in the box.
            Building.Length = 12.192;
            Assert.Equal(40m, UpDown(StructureTab, "Length").Value);
        }

        [Fact]
        public void OptionsTabSetsEaveHeightsAndSlopesAndTheTitleFollows()
        {
            F<MeasurementUpDown>(OptionsTab, "frontEaveHeightUpDown").Value = 12;
            F<MeasurementUpDown>(OptionsTab, "backEaveHeightUpDown").Value = 14;
            // Slopes are rise per 12 of run, so 2 gives 0.166667 and 4.5 gives 0.375; eaves of 12
            // and 14 ft are 3.6576 and 4.2672 m.
            F<NumericUpDown>(OptionsTab, "frontRoofSlopeUpDown").Value = 2;
            F<NumericUpDown>(OptionsTab, "backRoofSlopeUpDown").Value = 4.5m;
            Assert.Equal(new[] { 3.6576, 4.2672, 0.166667, 0.375 }, new[] { Building.FrontWall.EaveHeight,
                Building.BackWall.EaveHeight, Building.FrontRoofSlope, Building.BackRoofSlope }.Select(v => Math.Round(v, 6)));
            Assert.Equal("Quote #Unassigned - 30' x 40' x 14'/12'  4.5:12 - DORVERIO", form.Text);

            Building.FrontWall.EaveHeight = 3.048;
            // 3.048 m set on the front wall comes back as 10 ft.
            Assert.Equal(10m, F<MeasurementUpDown>(OptionsTab, "frontEaveHeightUpDown").Value);
        }

        [Theory]
        [InlineData(true, "Cannot add opening", 0)]
        [InlineData(false, null, 1)]
        public void OpenWallsAreSetOnTheOpeningsTabAndRefuseOpenings(bool open, string refusal, int windows)
        {
            WallBoxes[1].Checked = open;
            Assert.Equal(open, Building.IsWallOpen(Building.FrontWall));

            Jp.SelectedBuildingSide = Side.Front;
            WallControl wallTab = Tab<WallControl>("frontWallControl");
            ControlTreeView tree = F<ControlTreeView>(wallTab, "wallItemsTreeView");
            // With the tree's first node selected, the inserted window is expected in the front
            // wall's first bay.
            tree.SelectedNode = tree.Nodes[0];
            string shown = null;
            // The answer keeps the title of any dialog and closes it; on a closed wall no dialog
            // appears, so shown stays null and one window is added.
            using (Answer(d => { shown = d.Text; d.Close(); }))
            {
                F<ToolStripMenuItem>(wallTab, "insertWindowOpeningRightToolStripMenuItem").PerformClick();
            }
            Assert.Equal(refusal, shown);
            Assert.Equal(windows, Building.FrontWall.Bays[0].FramedOpenings.Count);
        }

        /// <summary>
        /// Clicks the colour box and, in the NamedColorDialog it opens, the colour; the dialog is then
        /// deactivated, as hiding it does on Windows.
        /// </summary>
        private static void PickColor(ColorBox box, string name)
        {
            // The colour is found by the Name of the NamedColor in each ColorBox's Tag, and the
            // dialog's private click handler is called with that box as sender.
            using (Answer(d => { Invoke(d, "colorLabel_Click", d.Controls.OfType<ColorBox>().Single(b => ((NamedColor)b.Tag).Name == name), EventArgs.Empty); Invoke(d, "OnDeactivate", EventArgs.Empty); }))
            {
                // OnClick is what a mouse click raises, and the dialog it opens stays modal until
                // the timer's answer deactivates it.
                Invoke(box, "OnClick", EventArgs.Empty);
            }
        }

        [Fact]
        public void ColorsTabPicksNamedColorsThroughTheColorDialog()
        {
            PickColor(F<ColorBox>(ColorsTab, "wallColorBox"), "Hawaiian Blue");
            PickColor(F<ColorBox>(ColorsTab, "trimColorBox"), "Ash Gray");
            Assert.Equal(new[] { "Hawaiian Blue", "Ash Gray" }, new[] { Building.WallColor.Name, Building.TrimColor.Name });
            Assert.Equal("Hawaiian Blue", F<Label>(ColorsTab, "wallColorNameLabel").Text);
            // The box shows the colour itself and the label its name.
            Assert.Equal(Building.WallColor.Color, F<ColorBox>(ColorsTab, "wallColorBox").BackColor);
        }

        private AccessoriesControl AddAccessory(string type)
        {
            ComboBox types = F<ComboBox>(AccessoriesTab, "accessoryTypeComboBox");
            // The type is chosen by Name; an unknown name gives index -1, which leaves nothing
            // selected.
            types.SelectedIndex = types.Items.Cast<AccessoryType>().ToList().FindIndex(t => t.Name == type);
            F<Button>(AccessoriesTab, "addButton").PerformClick();
            return AccessoriesTab;
        }

        [Fact]
        public void AccessoriesAreAddedCountedRemovedSavedAndPriced()
        {
            // 3 is set while Ridge vent is the selected accessory.
            NumericUpDown quantity = F<NumericUpDown>(AddAccessory("Ridge vent"), "quantityUpDown");
            quantity.Value = 3;
            ListBox list = F<ListBox>(AddAccessory("Gutters and downspouts"), "accessoriesListBox");
            // Adding the second accessory selects it, so the quantity box now shows its 1.
            Assert.Equal(1m, quantity.Value);
            Save();
            // After the save, reselecting the first item brings back its quantity of 3.
            list.SelectedIndex = 0;
            Assert.Equal(3m, quantity.Value);
            Assert.Equal(new object[] { "3 x Ridge vent", "1 x Gutters and downspouts" }, list.Items.Cast<object>());
            // The cost with both accessories is kept for comparing after the second save.
            decimal cost = Jp.Job.JobQuote.BuildingCost;

            // Remove acts on the selected item, Ridge vent.
            F<Button>(AccessoriesTab, "removeButton").PerformClick();
            Assert.Equal("Gutters and downspouts", Jp.Job.Accessories.Single().AccessoryType.Name);
            Save();
            // The second save prices the job again: dropping 3 ridge vents at 95 each lowers the
            // building cost by 285.
            Assert.Equal(cost - 3 * 95m, Jp.Job.JobQuote.BuildingCost);
            // Only one accessory is left, so the box now edits Gutters and downspouts.
            quantity.Value = 2;
            Assert.Equal(2, Jp.Job.Accessories.Single().Quantity);
        }

        [Fact]
        public void CanopiesTabOfTheSelectedSideAddsSizesAndRemovesCanopies()
        {
            // Choosing the front side puts the front wall's canopies control into the one shared
            // canopies dock content.
            Jp.SelectedBuildingSide = Side.Front;
            CanopiesControl tab = Tab<CanopiesControl>("frontWallCanopiesControl");
            Assert.Same(tab, Tab<DockContent>("wallCanopiesDockContent").Controls[0]);
            F<Button>(tab, "addButton").PerformClick();
            Canopy canopy = Building.Canopies.Single();
            UpDown(tab, "Offset").Value = 5;
            UpDown(tab, "Width").Value = 12;
            UpDown(tab, "Projection").Value = 6;
            // 5, 12 and 6 ft are 1.524, 3.6576 and 1.8288 m.
            Assert.Equal(new[] { 1.524, 3.6576, 1.8288 }, new[] { canopy.Offset, canopy.Width, canopy.Projection }.Select(v => Math.Round(v, 6)));
            // Canopies belong to one wall, so the left wall's list stays empty.
            Assert.Empty(F<ListBox>(LeftCanopiesTab, "canopiesListBox").Items);

            F<Button>(tab, "removeButton").PerformClick();
            Assert.Empty(Building.Canopies);
            Assert.Empty(F<ListBox>(tab, "canopiesListBox").Items);
        }

        [Theory]
        [InlineData("Offset", "-3", 0)]
        [InlineData("Width", "0", 0.3048)]
        [InlineData("Width", "250", 9.144)]
        [InlineData("Offset", "25", 6.096)]
        public void CanopiesKeepTheirLimitsOnTheirWall(string member, string typed, double metres)
        {
            // Each case adds one canopy to the left wall, 30 ft (9.144 m) long in the default
            // building, and types one value: an offset of -3 becomes 0, a width of 0 becomes 1 ft
            // (0.3048 m), a width of 250 is cut to the wall's 30 ft, and an offset of 25 ft comes
            // back as 20 ft (6.096 m).
            CanopiesControl tab = LeftCanopiesTab;
            F<Button>(tab, "addButton").PerformClick();
            Type(tab, member, typed);
            // The property is read by name and compared in metres to six decimal places.
            Assert.Equal(metres, (double)typeof(Canopy).GetProperty(member).GetValue(Building.Canopies.Single()), 6);
        }

        [Fact]
        public void QuoteSaveListsTheErrorsAndPickingOneBringsUpItsField()
        {
            BuildingSiteControl site = SiteTab;
            // The site gets its own person with zip 12345 while the customer has no name, and the
            // save must list exactly those two errors, in this order.
            F<CheckBox>(site, "sameAsCustomerCheckBox").Checked = false;
            Type(site, "ZipCode", "12345");
            List<ValidationErrorCode> listed = new List<ValidationErrorCode>();
            using (Answer(d =>
            {
                // In the messages dialog every listed error is recorded and only the zip error is
                // left selected; any other dialog gets an empty list to walk. Setting DialogResult
                // closes each modal dialog with OK.
                foreach (ListViewItem item in d is ValidationMessagesDialog ? F<ListView>(d, "messagesListView").Items : new ListView().Items)
                {
                    listed.Add(((ValidationError)item.Tag).ErrorCode);
                    item.Selected = listed.Last() == NotYetServiceableZipCode;
                }
                d.DialogResult = DialogResult.OK;
            }))
            {
                // The save menu's private click handler is called directly, with a null sender.
                Invoke(form, "saveBuildingToolStripMenuItem_Click", null, EventArgs.Empty);
            }
            Assert.Equal(new[] { CustomerNameEmpty, NotYetServiceableZipCode }, listed.ToArray());
            // Mono gives no control the focus back after the prices dialog, so the tab's active control is checked.
            Assert.Same(Box(site, "ZipCode"), site.ActiveControl);
            // Picking the zip error must have brought the site tab forward with its zip box
            // active.
            Assert.True(IsActive("buildingSiteDockContent"));
        }

        [Theory]
        [InlineData(CustomerNameEmpty, "customerInfo", "firstNameTextBox")]
        [InlineData(ChangeOrderEmpty, "jobInfo", "changeOrderTextBox")]
        [InlineData(InvalidFrontEnvelope, "buildingStructure", "lengthUpDown")]
        [InlineData(ProposedClearSpanNotPossible, "buildingStructure", "widthUpDown")]
        [InlineData(RightEaveHeightNotOnBayPost, "buildingOptions", "backEaveHeightUpDown")]
        [InlineData(BayHasNoVerticalClearance, "wallsConfiguration", "wallOpenCheckBoxes")]
        public void FocusOnControlRoutesEachErrorToItsTabAndField(ValidationErrorCode code, string tab, string field)
        {
            // Each error is raised against the back wall; the expected control is the field named
            // in the case, on the tab whose Control and DockContent fields share the case's
            // prefix.
            Invoke(form, "FocusOnControl", new ValidationError(code, ValidationErrorLevel.Error, null, Building.BackWall));
            object control = F<object>(Tab<Control>(tab + "Control"), field);
            // The wall boxes field is an array, and its element 3, the back wall's box, must get
            // the focus.
            Assert.True((control as Control ?? ((CheckBox[])control)[3]).Focused);
            Assert.True(IsActive(tab + "DockContent"));
            // The wall error selects the back side; every other case is expected to leave the left
            // side selected.
            Assert.Equal(code == BayHasNoVerticalClearance ? Side.Back : Side.Left, Jp.SelectedBuildingSide);
        }

        [Fact]
        public void EveryTabIsSavedAndShownAgainFromTheSavedJob()
        {
            // One edit on each tab, then a save, and each control is read back from what the
            // window then shows; the job number box must show the number the save gave the job.
            Type(CustomerTab, "LastName", "Smith");
            Type(JobTab, "ProjectName", "Barn");
            UpDown(StructureTab, "Width").Value = 35;
            F<MeasurementUpDown>(OptionsTab, "backEaveHeightUpDown").Value = 14;
            WallBoxes[3].Checked = true;
            PickColor(F<ColorBox>(ColorsTab, "roofColorBox"), "Rustic Red");
            AddAccessory("Ridge vent");
            F<Button>(LeftCanopiesTab, "addButton").PerformClick();
            Save();
            Assert.Equal(new object[] { Jp.Job.JobNumber, "Smith", "Barn", 35m, 14m, true, "Rustic Red", "1 x Ridge vent", 1 }, new object[] { Box(JobTab, "JobNumber").Text,
                Box(CustomerTab, "LastName").Text, Box(JobTab, "ProjectName").Text, UpDown(StructureTab, "Width").Value,
                F<MeasurementUpDown>(OptionsTab, "backEaveHeightUpDown").Value, WallBoxes[3].Checked, F<Label>(ColorsTab, "roofColorNameLabel").Text,
                F<ListBox>(AccessoriesTab, "accessoriesListBox").Items[0], F<ListBox>(LeftCanopiesTab, "canopiesListBox").Items.Count });
        }

        [Fact]
        public void EveryTabIsReadOnlyWhenTheJobIs()
        {
            // With the job locked, the colour pick must leave the default Galvalume roof.
            Jp.Job.Locked = true;
            PickColor(F<ColorBox>(ColorsTab, "roofColorBox"), "Rustic Red");
            Assert.Equal("Galvalume", Building.RoofColor.Name);
            // DoesNotContain(false, …) holds only when every box is read-only, and
            // DoesNotContain(true, …) only when every control is disabled.
            Assert.DoesNotContain(false, new[] { Box(CustomerTab, "FirstName").ReadOnly, Box(JobTab, "ProjectName").ReadOnly,
                UpDown(StructureTab, "Width").ReadOnly, F<MeasurementUpDown>(OptionsTab, "frontEaveHeightUpDown").ReadOnly });
            Assert.DoesNotContain(true, new[] { F<CheckBox>(SiteTab, "sameAsCustomerCheckBox").Enabled, WallBoxes[0].Enabled,
                F<Button>(AccessoriesTab, "addButton").Enabled, F<Button>(LeftCanopiesTab, "addButton").Enabled });
        }
    }
}
