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

namespace ALTENOR.Tests
{
    /// <summary>The job's dock tabs, used through the controls that MainForm docks, in a window of their own per test.</summary>
    public class TabTests : IDisposable
    {
        private readonly MainForm form = StartTests.Start("sales", "sales");
        private JobPresentation Jp => Tab<JobPresentation>("jobPresentation");
        private Building Building => Jp.SelectedBuilding;

        private CustomerInfoControl CustomerTab => Tab<CustomerInfoControl>("customerInfoControl");
        private BuildingSiteControl SiteTab => Tab<BuildingSiteControl>("buildingSiteControl");
        private JobInfoControl JobTab => Tab<JobInfoControl>("jobInfoControl");
        private BuildingStructureControl StructureTab => Tab<BuildingStructureControl>("buildingStructureControl");
        private BuildingOptionsControl OptionsTab => Tab<BuildingOptionsControl>("buildingOptionsControl");
        private WallsConfigurationControl WallsTab => Tab<WallsConfigurationControl>("wallsConfigurationControl");
        private BuildingColorsControl ColorsTab => Tab<BuildingColorsControl>("buildingColorsControl");
        private AccessoriesControl AccessoriesTab => Tab<AccessoriesControl>("accessoriesControl");
        private CanopiesControl LeftCanopiesTab => Tab<CanopiesControl>("leftWallCanopiesControl");

        private CheckBox[] WallBoxes => F<CheckBox[]>(WallsTab, "wallOpenCheckBoxes");

        public void Dispose() => form.Dispose();
        private static T F<T>(object owner, string name) => LoginDriver.Field<T>(owner, name);
        private T Tab<T>(string name) => F<T>(form, name);

        /// <summary>The control on the tab that is bound to the member.</summary>
        private static T Bound<T>(Control tab, string member) where T : Control =>
            tab.Controls.OfType<T>().Single(c => c.DataBindings.Count > 0 && c.DataBindings[0].BindingMemberInfo.BindingField == member);

        private static TextBox Box(Control tab, string member) => Bound<TextBox>(tab, member);
        private static MeasurementUpDown UpDown(Control tab, string member) => Bound<MeasurementUpDown>(tab, member);

        /// <summary>Types into a box and leaves it, as a user does, so its binding takes the text.</summary>
        private static void Type(Control box, string text)
        {
            box.Focus();
            box.Text = text;
            box.Parent.SelectNextControl(box, true, true, true, true);
            Application.DoEvents();
        }

        private static void Invoke(object owner, string method, params object[] arguments) =>
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, arguments);

        /// <summary>Answers each modal window that opens (but the progress bar) until disposed.</summary>
        private static Timer Answer(Action<Form> answer)
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal && !(f is ProgressBarForm)).ToList())
                {
                    answer(dialog);
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>Saves through MainForm's IJobSaver; the window then holds a new revision of the server's copy.</summary>
        private void Save()
        {
            Assert.True(((IJobSaver)form).SaveJob(false));
            Application.DoEvents();
        }

        [Fact]
        public void CustomerTabEditsTheCustomerAndTheStatusBarFollows()
        {
            CustomerInfoControl tab = CustomerTab;
            Type(Box(tab, "FirstName"), "John");
            Type(Box(tab, "LastName"), "Smith");
            Type(Box(tab, "Phone"), "555-1000");
            Type(Box(tab, "ZipCode"), "30301");
            var customer = Jp.Job.Customer;
            Assert.Equal(new[] { "John Smith", "555-1000", "30301" }, new[] { customer.FullName, customer.Phone, customer.Address.ZipCode });
            Assert.Equal("John Smith", Tab<ToolStripStatusLabel>("customerStatusLabel").Text);

            customer.LastName = "Smyth";
            Assert.Equal("Smyth", Box(tab, "LastName").Text);
            Assert.Equal("John Smyth", Tab<ToolStripStatusLabel>("customerStatusLabel").Text);
        }

        [Fact]
        public void SiteTabIsTheCustomerOrASitePersonOfItsOwn()
        {
            Job job = Jp.Job;
            BuildingSiteControl tab = SiteTab;
            CheckBox same = F<CheckBox>(tab, "sameAsCustomerCheckBox");
            Type(Box(CustomerTab, "FirstName"), "John");
            Tab<DockContent>("buildingSiteDockContent").Show();
            Assert.Equal("John", Box(tab, "FirstName").Text);
            Assert.True(Box(tab, "FirstName").ReadOnly);

            same.Checked = false;
            Type(Box(tab, "FirstName"), "Sue");
            Type(Box(tab, "ZipCode"), "80202");
            Assert.Equal(new[] { "Sue", "John", "Denver" }, new[] { job.SitePerson.FirstName, job.Customer.FirstName, job.SiteZipCodeData.City });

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
            Type(Box(CustomerTab, "ZipCode"), "73301");
            Type(Box(CustomerTab, "ZipCode"), zipCode);
            ZipCode data = Jp.Job.SiteZipCodeData;
            Assert.Equal(city, data == null ? null : data.City);
            Assert.Equal(shown, F<Label>(SiteTab, "zipCodeInfoLabel").Text);
        }

        [Fact]
        public void JobTabEditsTheJobAndShowsItsNumber()
        {
            JobInfoControl tab = JobTab;
            Assert.True(Box(tab, "JobNumber").ReadOnly);
            Type(Box(tab, "ProjectName"), "Barn");
            Type(Box(tab, "NotesToCustomer"), "Thanks");
            Type(Box(tab, "NotesToAdmin"), "Rush");
            Type(Box(tab, "ChangeOrder"), "CO-1");
            Job job = Jp.Job;
            Assert.Equal(new[] { "Barn", "Thanks", "Rush", "CO-1" }, new[] { job.ProjectName, job.NotesToCustomer, job.NotesToAdmin, job.ChangeOrderCollection.ChangeOrder });

            job.ChangeOrderCollection.ChangeOrder = "CO-2";
            Assert.Equal("CO-2", Box(tab, "ChangeOrder").Text);
            Save();
            Assert.Equal(Jp.Job.JobNumber, Box(tab, "JobNumber").Text);
        }

        [Fact]
        public void BuildingTabSetsProfileAndSizeAndTheWindowFollows()
        {
            BuildingStructureControl tab = StructureTab;
            SceneDrawing drawing = Tab<ViewWithAngleControl>("viewControl").Drawing;
            ComboBox profile = Bound<ComboBox>(tab, "FrameProfile");
            profile.SelectedIndex = profile.Items.Cast<NamedObject<FrameProfile>>().ToList().FindIndex(o => o.Value == FrameProfile.SingleSlope);
            UpDown(tab, "Width").Value = 35;
            UpDown(tab, "Length").Value = 50;
            Application.DoEvents();
            Assert.Equal(FrameProfile.SingleSlope, Building.FrameProfile);
            Assert.Equal(new[] { 10.668, 15.24, 15.24, 10.668 }, new[] { Building.Width, Building.Length,
                Building.FrontWall.Bays.Sum(b => b.Width), Building.LeftWall.Bays.Sum(b => b.Width) }.Select(v => Math.Round(v, 6)));
            Assert.Equal("Quote #Unassigned - 35' x 50' x 10'  3:12 - DORVERIO", form.Text);
            Assert.NotSame(drawing, Tab<ViewWithAngleControl>("viewControl").Drawing);

            Building.Length = 12.192;
            Assert.Equal(40m, UpDown(tab, "Length").Value);
        }

        [Fact]
        public void OptionsTabSetsEaveHeightsAndSlopesAndTheTitleFollows()
        {
            BuildingOptionsControl tab = OptionsTab;
            F<MeasurementUpDown>(tab, "frontEaveHeightUpDown").Value = 12;
            F<MeasurementUpDown>(tab, "backEaveHeightUpDown").Value = 14;
            F<NumericUpDown>(tab, "frontRoofSlopeUpDown").Value = 2;
            F<NumericUpDown>(tab, "backRoofSlopeUpDown").Value = 4.5m;
            Assert.Equal(new[] { 3.6576, 4.2672, 0.166667, 0.375 }, new[] { Building.FrontWall.EaveHeight,
                Building.BackWall.EaveHeight, Building.FrontRoofSlope, Building.BackRoofSlope }.Select(v => Math.Round(v, 6)));
            Assert.Equal("Quote #Unassigned - 30' x 40' x 14'/12'  4.5:12 - DORVERIO", form.Text);

            Building.FrontWall.EaveHeight = 3.048;
            Assert.Equal(10m, F<MeasurementUpDown>(tab, "frontEaveHeightUpDown").Value);
        }

        [Theory]
        [InlineData(true, "Cannot add opening", 0)]
        [InlineData(false, null, 1)]
        public void OpenWallIsSetOnTheOpeningsTabAndTheWallTabRefusesOpeningsInIt(bool open, string refusal, int windows)
        {
            WallBoxes[1].Checked = open;
            Assert.Equal(open, Building.IsWallOpen(Building.FrontWall));
            Assert.False(Building.IsWallOpen(Building.LeftWall));

            Jp.SelectedBuildingSide = Side.Front;
            WallControl wallTab = Tab<WallControl>("frontWallControl");
            ControlTreeView tree = F<ControlTreeView>(wallTab, "wallItemsTreeView");
            tree.SelectedNode = tree.Nodes[0];
            string shown = null;
            using (Answer(d => { shown = d.Text; d.Close(); }))
            {
                F<ToolStripMenuItem>(wallTab, "insertWindowOpeningRightToolStripMenuItem").PerformClick();
            }
            Assert.Equal(refusal, shown);
            Assert.Equal(windows, Building.FrontWall.Bays[0].FramedOpenings.Count);
        }

        /// <summary>Clicks the colour box and, in the NamedColorDialog it opens, the named colour.</summary>
        private static void PickColor(ColorBox box, string name)
        {
            using (Answer(d => { Invoke(d, "colorLabel_Click", d.Controls.OfType<ColorBox>().Single(b => ((NamedColor)b.Tag).Name == name), EventArgs.Empty); d.Close(); }))
            {
                Invoke(box, "OnClick", EventArgs.Empty);
            }
        }

        [Fact]
        public void ColorsTabPicksNamedColorsThroughTheColorDialog()
        {
            BuildingColorsControl tab = ColorsTab;
            PickColor(F<ColorBox>(tab, "roofColorBox"), "Rustic Red");
            PickColor(F<ColorBox>(tab, "wallColorBox"), "Hawaiian Blue");
            PickColor(F<ColorBox>(tab, "trimColorBox"), "Ash Gray");
            Assert.Equal(new[] { "Rustic Red", "Hawaiian Blue", "Ash Gray" }, new[] { Building.RoofColor.Name, Building.WallColor.Name, Building.TrimColor.Name });
            Assert.Equal("Hawaiian Blue", F<Label>(tab, "wallColorNameLabel").Text);
            Assert.Equal(Building.WallColor.Color, F<ColorBox>(tab, "wallColorBox").BackColor);
        }

        private AccessoriesControl AddAccessory(string type)
        {
            AccessoriesControl tab = AccessoriesTab;
            ComboBox types = F<ComboBox>(tab, "accessoryTypeComboBox");
            types.SelectedIndex = types.Items.Cast<AccessoryType>().ToList().FindIndex(t => t.Name == type);
            F<Button>(tab, "addButton").PerformClick();
            return tab;
        }

        [Fact]
        public void AccessoriesAreAddedCountedRemovedSavedAndPriced()
        {
            AccessoriesControl tab = AddAccessory("Ridge vent");
            ListBox list = F<ListBox>(tab, "accessoriesListBox");
            F<NumericUpDown>(tab, "quantityUpDown").Value = 3;
            Assert.Equal("Ridge vent", Jp.Job.Accessories.Single().AccessoryType.Name);
            Assert.Equal(3, Jp.Job.Accessories.Single().Quantity);
            Save();
            Assert.Equal(3, Jp.Job.Accessories.Single().Quantity);
            Assert.Equal("3 x Ridge vent", list.Items[0]);
            decimal cost = Jp.Job.JobQuote.BuildingCost;

            F<Button>(tab, "removeButton").PerformClick();
            Assert.Empty(Jp.Job.Accessories);
            Assert.Empty(list.Items);
            Save();
            Assert.Equal(cost - 3 * 95m, Jp.Job.JobQuote.BuildingCost);
        }

        [Fact]
        public void AccessoryQuantityFollowsTheSelectedAccessory()
        {
            AccessoriesControl tab = AddAccessory("Ridge vent");
            ListBox list = F<ListBox>(tab, "accessoriesListBox");
            NumericUpDown quantity = F<NumericUpDown>(tab, "quantityUpDown");
            quantity.Value = 4;
            AddAccessory("Gutters and downspouts");
            Assert.Equal(1m, quantity.Value);
            list.SelectedIndex = 0;
            Assert.Equal(4m, quantity.Value);
            quantity.Value = 2;
            Assert.Equal(new[] { 2, 1 }, Jp.Job.Accessories.Select(a => a.Quantity));
            Assert.Equal(new object[] { "2 x Ridge vent", "1 x Gutters and downspouts" }, list.Items.Cast<object>());

            F<Button>(tab, "removeButton").PerformClick();
            Assert.Equal("Gutters and downspouts", Jp.Job.Accessories.Single().AccessoryType.Name);
            F<Button>(tab, "removeButton").PerformClick();
            Assert.False(quantity.Enabled || F<Button>(tab, "removeButton").Enabled);
        }

        [Fact]
        public void CanopiesTabOfTheSelectedSideAddsSizesAndRemovesCanopies()
        {
            Jp.SelectedBuildingSide = Side.Front;
            CanopiesControl tab = Tab<CanopiesControl>("frontWallCanopiesControl");
            Assert.Same(tab, Tab<DockContent>("wallCanopiesDockContent").Controls[0]);
            F<Button>(tab, "addButton").PerformClick();
            Canopy canopy = Building.Canopies.Single();
            UpDown(tab, "Offset").Value = 5;
            UpDown(tab, "Width").Value = 12;
            UpDown(tab, "Projection").Value = 6;
            Assert.Equal(Side.Front, canopy.Side);
            Assert.Equal(new[] { 1.524, 3.6576, 1.8288 }, new[] { canopy.Offset, canopy.Width, canopy.Projection }.Select(v => Math.Round(v, 6)));
            Assert.Empty(F<ListBox>(LeftCanopiesTab, "canopiesListBox").Items);

            F<Button>(tab, "removeButton").PerformClick();
            Assert.Empty(Building.Canopies);
            Assert.Empty(F<ListBox>(tab, "canopiesListBox").Items);
        }

        [Theory]
        [InlineData("Offset", "-3", 0)]
        [InlineData("Width", "0", 0.3048)]
        [InlineData("Projection", "0.5", 0.3048)]
        [InlineData("Width", "250", 9.144)]
        [InlineData("Offset", "25", 6.096)]
        public void CanopiesKeepTheirLimitsOnTheirWall(string member, string typed, double metres)
        {
            CanopiesControl tab = LeftCanopiesTab;
            F<Button>(tab, "addButton").PerformClick();
            Type(UpDown(tab, member), typed);
            Assert.Equal(metres, (double)typeof(Canopy).GetProperty(member).GetValue(Building.Canopies.Single()), 6);
        }

        [Fact]
        public void QuoteSaveListsTheErrorsAndPickingOneBringsUpItsField()
        {
            BuildingSiteControl site = SiteTab;
            F<CheckBox>(site, "sameAsCustomerCheckBox").Checked = false;
            Type(Box(site, "ZipCode"), "12345");
            List<ValidationErrorCode> listed = new List<ValidationErrorCode>();
            using (Answer(d =>
            {
                foreach (ListViewItem item in d is ValidationMessagesDialog ? F<ListView>(d, "messagesListView").Items : new ListView().Items)
                {
                    listed.Add(((ValidationError)item.Tag).ErrorCode);
                    item.Selected = listed.Last() == ValidationErrorCode.NotYetServiceableZipCode;
                }
                d.DialogResult = DialogResult.OK;
            }))
            {
                Invoke(form, "saveBuildingToolStripMenuItem_Click", null, EventArgs.Empty);
            }
            Assert.Equal(new[] { ValidationErrorCode.CustomerNameEmpty, ValidationErrorCode.NotYetServiceableZipCode }, listed.ToArray());
            // Mono gives the focus back to no control after the prices dialog, so the tab's active control is checked.
            Assert.Same(Box(site, "ZipCode"), site.ActiveControl);
            Assert.Same(Tab<DockContent>("buildingSiteDockContent"), Tab<DockContent>("buildingSiteDockContent").Pane.ActiveContent);
        }

        [Theory]
        [InlineData(ValidationErrorCode.CustomerNameEmpty, "customerInfo", "firstNameTextBox")]
        [InlineData(ValidationErrorCode.SameAsCustomerOnInvalidSitePerson, "customerInfo", "zipCodeTextBox")]
        [InlineData(ValidationErrorCode.ChangeOrderEmpty, "jobInfo", "changeOrderTextBox")]
        [InlineData(ValidationErrorCode.FrontWallErectionTypeNotAllowed, "buildingStructure", "frameProfileComboBox")]
        [InlineData(ValidationErrorCode.InvalidFrontEnvelope, "buildingStructure", "lengthUpDown")]
        [InlineData(ValidationErrorCode.ProposedClearSpanNotPossible, "buildingStructure", "widthUpDown")]
        [InlineData(ValidationErrorCode.RightEaveHeightNotOnBayPost, "buildingOptions", "backEaveHeightUpDown")]
        [InlineData(ValidationErrorCode.BayHasNoVerticalClearance, "wallsConfiguration", "wallOpenCheckBoxes")]
        public void FocusOnControlRoutesEachErrorToItsTabAndField(ValidationErrorCode code, string tab, string field)
        {
            Invoke(form, "FocusOnControl", new ValidationError(code, ValidationErrorLevel.Error, null, Building.BackWall));
            object control = F<object>(Tab<Control>(tab + "Control"), field);
            Assert.True((control as Control ?? ((CheckBox[])control)[3]).Focused);
            Assert.Same(Tab<DockContent>(tab + "DockContent"), Tab<DockContent>(tab + "DockContent").Pane.ActiveContent);
            Assert.Equal(code == ValidationErrorCode.BayHasNoVerticalClearance ? Side.Back : Side.Left, Jp.SelectedBuildingSide);
        }

        [Fact]
        public void EveryTabIsSavedAndShownAgainFromTheSavedJob()
        {
            Type(Box(CustomerTab, "LastName"), "Smith");
            Type(Box(JobTab, "ProjectName"), "Barn");
            UpDown(StructureTab, "Width").Value = 35;
            F<MeasurementUpDown>(OptionsTab, "backEaveHeightUpDown").Value = 14;
            WallBoxes[3].Checked = true;
            PickColor(F<ColorBox>(ColorsTab, "roofColorBox"), "Rustic Red");
            AddAccessory("Ridge vent");
            F<Button>(LeftCanopiesTab, "addButton").PerformClick();
            Job unsaved = Jp.Job;
            Save();
            Assert.NotSame(unsaved, Jp.Job);
            Assert.Equal(new object[] { "Smith", "Barn", 35m, 14m, true, "Rustic Red", "1 x Ridge vent", 1 }, new object[] {
                Box(CustomerTab, "LastName").Text, Box(JobTab, "ProjectName").Text, UpDown(StructureTab, "Width").Value,
                F<MeasurementUpDown>(OptionsTab, "backEaveHeightUpDown").Value, WallBoxes[3].Checked, F<Label>(ColorsTab, "roofColorNameLabel").Text,
                F<ListBox>(AccessoriesTab, "accessoriesListBox").Items[0], F<ListBox>(LeftCanopiesTab, "canopiesListBox").Items.Count });
        }

        [Fact]
        public void EveryTabIsReadOnlyWhenTheJobIs()
        {
            Jp.Job.Locked = true;
            PickColor(F<ColorBox>(ColorsTab, "roofColorBox"), "Rustic Red");
            Assert.Equal("Galvalume", Building.RoofColor.Name);
            Assert.DoesNotContain(false, new[] { Box(CustomerTab, "FirstName").ReadOnly, Box(JobTab, "ProjectName").ReadOnly,
                UpDown(StructureTab, "Width").ReadOnly, F<MeasurementUpDown>(OptionsTab, "frontEaveHeightUpDown").ReadOnly });
            Assert.DoesNotContain(true, new[] { F<CheckBox>(SiteTab, "sameAsCustomerCheckBox").Enabled, WallBoxes[0].Enabled,
                F<Button>(AccessoriesTab, "addButton").Enabled, F<Button>(LeftCanopiesTab, "addButton").Enabled });
        }
    }
}
