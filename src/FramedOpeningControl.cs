/*
 * Edits one framed opening of a bay as a single row: offset, width, top, sill height, opening type
 * and door. Offset and width are bound to this control's own properties. Their setters try each
 * new value on a clone of the selected building and keep it only if the roof check passes. Top,
 * sill and type are bound through the binding source straight to the opening. Each number box gets
 * tight limits from the wall or opening when it gains focus and loses them when it leaves. The
 * door list is built from door types, the user's door models and any door from elsewhere, priced
 * with the salesperson's markup layers, and rebuilt when the opening's width or top changes;
 * SetFramedOpening points the row at another opening and moves the event subscriptions with it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ALTENOR
{
    /// <summary>
    /// Implements ISelectable by shading its background. It implements INotifyPropertyChanged so
    /// that the offset and width boxes bound to it refresh after each set.
    /// </summary>
    public class FramedOpeningControl : UserControl, INotifyPropertyChanged, ALTENOR.Forms.ISelectable
    {
        Presentation.JobPresentation jobPresentation;
        Data.Bay bay;
        Data.FramedOpening framedOpening;
        bool selected = false;
        Data.UserServerData userServerData;
        /// <summary>
        /// Product of one plus the door fraction of every markup layer. It stays 0 until
        /// CalculateTotalDoorMarkupFactor runs, so that call must come before any DoorWrapper is
        /// built.
        /// </summary>
        double totalDoorMarkupFactor = 0;

        IContainer components;
        Label openingIdLabel;
        Label label2;
        ALTENOR.Forms.MeasurementUpDown widthUpDown;
        Label label3;
        ALTENOR.Forms.MeasurementUpDown heightUpDown;
        Label label1;
        ALTENOR.Forms.MeasurementUpDown offsetUpDown;
        /// <summary>
        /// Holds the current opening for the designer bindings of top, sill and type;
        /// SetupDataBindings points it at a new opening.
        /// </summary>
        BindingSource framedOpeningBindingSource;
        Label label4;
        ComboBox doorTypeComboBox;
        Label label5;
        ComboBox framedOpeningTypeComboBox;
        Label label6;
        ALTENOR.Forms.MeasurementUpDown sillHeightUpDown;
        Button centerButton;
        
        /// <summary>
        /// The steps run in order: the markup factor is worked out before the door list is filled,
        /// since every wrapper copies it. SetupDataBindings then sets the offset minimum to 0 and
        /// the height limits to 0 and the largest double, so those boxes take tight limits only on
        /// focus.
        /// </summary>
        public FramedOpeningControl(Presentation.JobPresentation jobPresentation, Data.UserServerData userServerData,
            Data.Bay bay, Data.FramedOpening framedOpening)
        {
            InitializeComponent();
            this.jobPresentation = jobPresentation;
            this.userServerData = userServerData;
            this.bay = bay;
            this.framedOpening = framedOpening;
            
            offsetUpDown.MetricMin = bay.GetFramedOpeningLeftMargin();
            offsetUpDown.UnitConverter = jobPresentation.DistanceUnitConverter;
            widthUpDown.MetricMin = framedOpening.GetMinimumWidth();
            widthUpDown.UnitConverter = jobPresentation.DistanceUnitConverter;
            heightUpDown.MetricMin = 0;
            heightUpDown.UnitConverter = jobPresentation.DistanceUnitConverter;
            sillHeightUpDown.MetricMin = framedOpening.GetMinimumSillHeight();
            sillHeightUpDown.UnitConverter = jobPresentation.DistanceUnitConverter;
            UpdateLabels();
            SetupDataBindings();
            EnableControlsIfAppropriate();
            SubscribeToEvents();
            CalculateTotalDoorMarkupFactor();
            PopulateDoorTypeComboBox();
            ALTENOR.Forms.FormUtil.PopulateComboBoxExcept(framedOpeningTypeComboBox, typeof(Data.FramedOpeningType));
            
            // Clicking a label, number box or button raises this row's Enter handling through
            // OnEnter, so listeners see clicks on the row's parts too; combo boxes are left out.
            foreach(Control control in Controls)
            {
                if (control is ComboBox)
                    continue;
                control.Click += this.childControl_Click;
            }
            // Windows take no door, and only windows take a sill height.
            if (framedOpening.IsWindow())
            {
                doorTypeComboBox.Enabled = false;
            }
            else
            {
                sillHeightUpDown.Enabled = false;
            }
        }

        /// <summary>
        /// Layers compound rather than add: fractions 0.10 and 0.20 give 1.1 times 1.2 = 1.32, not
        /// 1.30. An empty layer list leaves the factor at 1, meaning no markup.
        /// </summary>
        void CalculateTotalDoorMarkupFactor()
        {
            List<Data.Business.BuildingMarkup> markupLayers = jobPresentation.Job.SalesPerson.GetBuildingMarkupLayers();
            this.totalDoorMarkupFactor = 1;
            foreach (Data.Business.BuildingMarkup markupLayer in markupLayers)
            {
                this.totalDoorMarkupFactor *= (1 + markupLayer.DoorsFraction);
            }
        }
        
        public Data.FramedOpening FramedOpening
        {
            get { return framedOpening; }
        }

        /// <summary>
        /// Offset edits arrive here through the binding on offsetUpDown. The value is tried on a
        /// clone, so the real opening stays untouched unless the roof check counts no errors.
        /// </summary>
        public double FramedOpeningOffset
        {
            get { return framedOpening.Offset; }
            set 
            {
                Data.Wall wallClone;
                Data.FramedOpening framedOpeningClone;
                CreateFramedOpeningClone(out wallClone, out framedOpeningClone);
                framedOpeningClone.Offset = value;
                List<Validation.ValidationError> errors = new List<Validation.ValidationError>();
                wallClone.ValidateRoof(null, errors);
                bool valid = true;
                if (Validation.ValidationError.GetNrOrErrors(errors) > 0)
                {
                    valid = false;
                    MessageBox.Show("Invalid framed opening offset, the framed opening position is constrained by the roof.",
                        "Invalid framed opening offset", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                if (valid)
                {
                    framedOpening.Offset = value;
                }
                // Raised whether or not the value was kept, so the bound box reads the getter back
                // and a rejected entry returns to the stored offset.
                OnPropertyChanged(new PropertyChangedEventArgs("FramedOpeningOffset"));
            }
        }

        /// <summary>
        /// Same trial-on-a-clone check as the offset setter, applied to width. A rejected width
        /// leaves the opening unchanged, and the event below makes the box show the old width
        /// again.
        /// </summary>
        public double FramedOpeningWidth 
        {
            get { return framedOpening.Width; }
            set
            {
                Data.Wall wallClone;
                Data.FramedOpening framedOpeningClone;
                CreateFramedOpeningClone(out wallClone, out framedOpeningClone);
                framedOpeningClone.Width = value;
                List<Validation.ValidationError> errors = new List<Validation.ValidationError>();
                wallClone.ValidateRoof(null, errors);
                bool valid = true;
                if (Validation.ValidationError.GetNrOrErrors(errors) > 0)
                {
                    valid = false;
                    MessageBox.Show("Invalid framed opening width, the framed opening width is constrained by the roof.",
                        "Invalid framed opening width", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                if (valid)
                {
                    framedOpening.Width = value;
                }
                OnPropertyChanged(new PropertyChangedEventArgs("FramedOpeningWidth"));
            }
        }

        public ComboBox DoorTypeComboBox
        {
            get { return doorTypeComboBox; }
        }
        
        /// <summary>
        /// Numbers openings from one by list position, so the third opening of the bay reads
        /// "Opening 3:". An opening not in the list gets IndexOf -1 and reads "Opening 0:".
        /// </summary>
        public void UpdateLabels()
        {
            openingIdLabel.Text = "Opening " + (bay.FramedOpenings.IndexOf(framedOpening) + 1) + ":";
        }

        /// <summary>
        /// Reuses this row for another opening and returns early when nothing changed. The handlers
        /// come off before the fields change, because UnsubscribeFromEvents detaches from whatever
        /// framedOpening holds at that moment.
        /// </summary>
        public void SetFramedOpening(Data.Bay bay, Data.FramedOpening framedOpening)
        {
            if (this.bay == bay && this.framedOpening == framedOpening)
                return;

            UnsubscribeFromEvents();
            this.bay = bay;
            this.framedOpening = framedOpening;
            SubscribeToEvents();

            // A reused row takes the new job's units and the new opening's limits, boxes and door
            // list, as the constructor sets them.
            offsetUpDown.UnitConverter = jobPresentation.DistanceUnitConverter;
            heightUpDown.UnitConverter = jobPresentation.DistanceUnitConverter;
            sillHeightUpDown.UnitConverter = jobPresentation.DistanceUnitConverter;
            widthUpDown.UnitConverter = jobPresentation.DistanceUnitConverter;
            widthUpDown.MetricMin = framedOpening.GetMinimumWidth();
            // The sill box is freed while it changes openings, so neither is lifted to the other's
            // minimum.
            sillHeightUpDown.MetricMin = 0;
            UpdateLabels();
            SetupDataBindings();
            sillHeightUpDown.MetricMin = framedOpening.GetMinimumSillHeight();
            EnableControlsIfAppropriate();
            // Set after EnableControlsIfAppropriate, which only makes the sill box read-only, so
            // whether it is enabled follows window status alone.
            sillHeightUpDown.Enabled = framedOpening.IsWindow();
            // Reuses the markup factor computed at construction.
            PopulateDoorTypeComboBox();
        }

        /// <summary>
        /// Rebuilds the list in three groups: one entry per DoorType value, one per user door
        /// model, and, when the opening's door matches none of the user's models, one entry
        /// carrying just that door. The matching DoorType is selected when there is no door;
        /// otherwise the entry whose model or door matches the opening's door is selected.
        /// </summary>
        void PopulateDoorTypeComboBox()
        {
            // Selecting the opening's own entry here is no pick, so its door and stored cost stay.
            doorTypeComboBox.SelectedIndexChanged -= doorTypeComboBox_SelectedIndexChanged;
            doorTypeComboBox.Items.Clear();

            // --- add the simple door types
            foreach (Data.DoorType doorType in Enum.GetValues(typeof(Data.DoorType)))
            {
                DoorWrapper doorWrapper = new DoorWrapper(framedOpening, doorType, totalDoorMarkupFactor);
                doorTypeComboBox.Items.Add(doorWrapper);

                // An enum entry is selected only when the opening has no door object.
                if (framedOpening.Door == null && doorType == framedOpening.DoorType)
                    doorTypeComboBox.SelectedItem = doorWrapper;
            }

            // --- add user models
            bool selectedAnItem = false;
            foreach (Data.DoorModel userModel in userServerData.DoorModels)
            {
                DoorWrapper userModelAndTypeWrapper;
                // The matching model's wrapper also carries the current door, so its label shows
                // the stored cost and, when it differs, the model's price for this size. If
                // several models share the id, each gets the door and the last one stays selected.
                if (framedOpening.Door != null && 
                    userModel.LogicalId == framedOpening.Door.DoorModelLogicalId)
                {
                    userModelAndTypeWrapper = new DoorWrapper(
                        framedOpening, userModel, framedOpening.Door, totalDoorMarkupFactor);
                    selectedAnItem = true;
                }
                else
                {
                    userModelAndTypeWrapper = new DoorWrapper(
                        framedOpening, userModel, null, totalDoorMarkupFactor);
                }
                
                doorTypeComboBox.Items.Add(userModelAndTypeWrapper);
                    
                if (framedOpening.Door != null &&
                    framedOpening.Door.DoorModelLogicalId == userModel.LogicalId)
                    doorTypeComboBox.SelectedItem = userModelAndTypeWrapper;
            }

            if (framedOpening.Door != null && !selectedAnItem)
            {
                // --- we have a door, but it is not found in the set of door models
                //     it is probably coming from another user, create a non-visible
                //     model / type wrapper
                DoorWrapper modelAndTypeWrapper =
                    new DoorWrapper(framedOpening, null, framedOpening.Door, totalDoorMarkupFactor);
                // The entry is added and selected, so the door stays in place and shows with its
                // stored cost.
                doorTypeComboBox.Items.Add(modelAndTypeWrapper);
                doorTypeComboBox.SelectedItem = modelAndTypeWrapper;
            }
            // Reattached only after the selection is set, so repopulating never writes back into
            // the opening.
            doorTypeComboBox.SelectedIndexChanged += doorTypeComboBox_SelectedIndexChanged;
        }

        /// <summary>
        /// Finds the copy of this opening in a building clone by taking the same index in the
        /// cloned bay. This relies on Clone keeping walls, bays and openings in their order.
        /// </summary>
        void CreateFramedOpeningClone(out Data.Wall wallClone, out Data.FramedOpening framedOpeningClone)
        {
            Data.Bay bayClone;
            CreateBayClone(out wallClone, out bayClone);
            int framedOpeningIndex = bay.FramedOpenings.IndexOf(framedOpening);
            framedOpeningClone = bayClone.FramedOpenings[framedOpeningIndex];
        }


        void CreateBayClone(out Data.Wall wallClone, out Data.Bay bayClone)
        {
            // The whole selected building is cloned, so a trial edit and the roof check leave the
            // live model as it is. The bay's wall must be one of SelectedBuilding.Walls, since its
            // array index picks the cloned wall.
            Data.Building buildingClone = (Data.Building)jobPresentation.SelectedBuilding.Clone();
            Data.Wall wallToClone = bay.Wall;
            int wallToCloneIndex =Array.IndexOf<Data.Wall>(jobPresentation.SelectedBuilding.Walls, wallToClone);
            wallClone = buildingClone.Walls[wallToCloneIndex];
            int bayIndex = wallToClone.Bays.IndexOf(bay);
            bayClone = wallClone.Bays[bayIndex];
        }

        /// <summary>
        /// Must be balanced by UnsubscribeFromEvents on the same opening. SetFramedOpening and
        /// Dispose both detach before the opening is swapped or the row goes away.
        /// </summary>
        void SubscribeToEvents()
        {
            jobPresentation.ReadOnlyChanged += this.jobPresentation_ReadOnlyChanged;
            framedOpening.WidthChanged += this.framedOpening_WidthChanged;
            framedOpening.TopChanged += this.framedOpening_TopChanged;
        }

        void UnsubscribeFromEvents()
        {
            jobPresentation.ReadOnlyChanged -= this.jobPresentation_ReadOnlyChanged;
            framedOpening.WidthChanged -= this.framedOpening_WidthChanged;
            framedOpening.TopChanged -= this.framedOpening_TopChanged;
        }

        void childControl_Click(object sender, EventArgs e)
        {
            this.OnEnter(e);
        }

        /// <summary>
        /// Limits are widened before binding, so values from the new opening are not held to limits
        /// worked out for an earlier focus or opening. Offset and width bind to this control's
        /// properties rather than the binding source, so every edit goes through the roof check.
        /// Clearing the bindings first stops a repeat call from binding the same property twice,
        /// which WinForms rejects.
        /// </summary>
        void SetupDataBindings()
        {
            ClearOffsetConstraints();
            ClearWidthConstraints();
            ClearHeightConstraints();

            ALTENOR.Forms.FormUtil.SetDataSource(framedOpeningBindingSource, framedOpening);
                
            offsetUpDown.DataBindings.Clear();
            offsetUpDown.DataBindings.Add("MetricValue", this, "FramedOpeningOffset");

            widthUpDown.DataBindings.Clear();
            widthUpDown.DataBindings.Add("MetricValue", this, "FramedOpeningWidth");
        }   

        /// <summary>
        /// The tight width limit applies only while the box has focus; Leave lifts it to the
        /// largest double.
        /// </summary>
        void widthUpDown_Enter(object sender, EventArgs e)
        {
            UpdateWidthConstraints();
        }

        void widthUpDown_Leave(object sender, EventArgs e)
        {
            ClearWidthConstraints();    
        }

        void ClearWidthConstraints()
        {
            widthUpDown.MetricMax = double.MaxValue;
        }

        /// <summary>
        /// The wall works out the largest width this opening may take. The lower limit stays at the
        /// opening's minimum width set earlier, because clearing only touches the maximum.
        /// </summary>
        void UpdateWidthConstraints()
        {
            double maxWidth;
            bay.Wall.GetFramedOpeningWidthConstraints(framedOpening, out maxWidth);
            widthUpDown.MetricMax = maxWidth;
        }

        void offsetUpDown_Enter(object sender, EventArgs e)
        {
            UpdateOffsetConstraints();
        }

        void offsetUpDown_Leave(object sender, EventArgs e)
        {
            ClearOffsetConstraints();    
        }

        void ClearOffsetConstraints()
        {
            offsetUpDown.MetricMin = 0;
            offsetUpDown.MetricMax = double.MaxValue;
        }

        /// <summary>
        /// Limits are tightened only when the opening is still in its bay and the bay has a wall;
        /// otherwise the cleared limits stay.
        /// </summary>
        void UpdateOffsetConstraints()
        {
            if (bay.FramedOpenings.Contains(framedOpening) && bay.Wall != null)
            {
                double minOffset, maxOffset;
                bay.Wall.GetFramedOpeningOffsetConstraints(framedOpening, out minOffset, out maxOffset);
                offsetUpDown.MetricMin = minOffset;
                offsetUpDown.MetricMax = maxOffset;
            }
        }


        void heightUpDown_Enter(object sender, EventArgs e)
        {
            UpdateHeightConstraints();
        }

        void heightUpDown_Leave(object sender, EventArgs e)
        {
            ClearHeightConstraints();
        }
        
        void ClearHeightConstraints()
        {
            heightUpDown.MetricMin = 0;
            heightUpDown.MetricMax = double.MaxValue;
        }

        /// <summary>
        /// The sill may rise only as far as keeps the minimum height below the top. For example,
        /// top 2.4 with minimum height 0.6 caps the sill at 1.8.
        /// </summary>
        void sillHeightUpDown_Enter(object sender, EventArgs e)
        {
            sillHeightUpDown.MetricMax = framedOpening.Top - framedOpening.GetMinimumHeight();
        }

        void sillHeightUpDown_Leave(object sender, EventArgs e)
        {
            sillHeightUpDown.MetricMax = double.MaxValue;
        }

        /// <summary>
        /// The top must clear the sill by the minimum height, so sill 0.9 with minimum height 0.6
        /// makes 1.5 the lowest top. Math.Max keeps the upper limit from falling below the sill
        /// when the bay allows less.
        /// </summary>
        void UpdateHeightConstraints()
        {
            heightUpDown.MetricMin = framedOpening.SillHeight + framedOpening.GetMinimumHeight();
            heightUpDown.MetricMax = Math.Max(framedOpening.SillHeight,bay.GetFramedOpeningMaxHeight(framedOpening));
        }
        
        /// <summary>
        /// A read-only job leaves the number boxes read-only but focusable, while both combo boxes
        /// and the center button are disabled. The door list also stays disabled for windows in an
        /// editable job.
        /// </summary>
        void EnableControlsIfAppropriate()
        {
            bool enableControls = !jobPresentation.IsJobReadOnly();

            bool controlReadOnly = !enableControls;
            
            widthUpDown.ReadOnly = controlReadOnly;
            heightUpDown.ReadOnly = controlReadOnly;
            offsetUpDown.ReadOnly = controlReadOnly;
            sillHeightUpDown.ReadOnly = controlReadOnly;
            doorTypeComboBox.Enabled = enableControls && !framedOpening.IsWindow();
            framedOpeningTypeComboBox.Enabled = enableControls;
            centerButton.Enabled = enableControls;
        }

        void jobPresentation_ReadOnlyChanged(object sender, EventArgs e)
        {
            EnableControlsIfAppropriate();    
        }

        /// <summary>
        /// Centers the opening in the gap between its neighbours, or the bay's edges when there are
        /// none. With the left neighbour ending at 1.0, the right one starting at 4.0 and a width
        /// of 1.0, the offset becomes 0.5 times (1.0 + 4.0 - 1.0) = 2.0, leaving 1.0 on each side.
        /// </summary>
        void centerButton_Click(object sender, EventArgs e)
        {
            int framedOpeningIndex = bay.FramedOpenings.IndexOf(framedOpening);
            double leftBound = 0;
            if (framedOpeningIndex > 0)
            {
                // --- there is a framed opening to the left
                leftBound = bay.FramedOpenings[framedOpeningIndex - 1].Right;
            }

            double rightBound = bay.EffectiveWidth;
            if (framedOpeningIndex < bay.FramedOpenings.Count - 1)
            {
                // --- there is a framed opening to the right
                rightBound = bay.FramedOpenings[framedOpeningIndex + 1].Offset;
            }

            double minOffset, maxOffset;
            bay.Wall.GetFramedOpeningOffsetConstraints(framedOpening, out minOffset, out maxOffset);
            double centeredOffset = 0.5 * (leftBound + rightBound - framedOpening.Width);
            // The length tolerance keeps rounding error from rejecting an offset that lies exactly
            // on a limit.
            if (centeredOffset + Data.Comparer.LengthTolerance < minOffset ||
                centeredOffset - Data.Comparer.LengthTolerance > maxOffset)
            {
                MessageBox.Show("Cannot center the opening since it would violate the offset constraints.",
                    "Cannot center opening", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Set through the property rather than the field, so the roof check, its warning and
            // the refresh of the offset box still apply.
            FramedOpeningOffset = centeredOffset;
        }

        /// <summary>
        /// Rebuilt on each entry so labels and prices follow the opening's current width and top.
        /// </summary>
        void doorTypeComboBox_Enter(object sender, EventArgs e)
        {
            PopulateDoorTypeComboBox();
        }

        void doorTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateFramedOpeningDoor();
        }

        /// <summary>
        /// The door is remade for the new size first and the list rebuilt after, so the rebuilt
        /// model entry carries the new door and its price.
        /// </summary>
        void framedOpening_WidthChanged(object sender, EventArgs e)
        {
            UpdateFramedOpeningDoor();
            PopulateDoorTypeComboBox();
        }

        void framedOpening_TopChanged(object sender, EventArgs e)
        {
            UpdateFramedOpeningDoor();
            PopulateDoorTypeComboBox();
        }

        /// <summary>
        /// Writes the selected entry back to the opening. A model entry yields a fresh door from
        /// CreateDoor at the current width and top, even when it already holds a door. A door-only
        /// entry keeps its door as it is, a plain type entry sets the type and removes any door,
        /// and any door sets the type to Standard. Nothing happens when no entry is selected.
        /// </summary>
        void UpdateFramedOpeningDoor()
        {
            object selectedItem = doorTypeComboBox.SelectedItem;
            if (selectedItem != null)
            {
                DoorWrapper doorWrapper = (DoorWrapper)selectedItem;
                if (doorWrapper.DoorModel != null)
                {
                    framedOpening.DoorType = Data.DoorType.Standard;
                    framedOpening.Door = doorWrapper.DoorModel.CreateDoor(
                        framedOpening.Width, framedOpening.Top);
                }
                else if (doorWrapper.Door != null)
                {
                    framedOpening.DoorType = Data.DoorType.Standard;
                    framedOpening.Door = doorWrapper.Door;
                }
                else
                {
                    framedOpening.DoorType = doorWrapper.DoorType;
                    framedOpening.Door = null;
                }
            }
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        #endregion

        /// <summary>
        /// Handlers are removed here so the job presentation and the opening, which keep references
        /// to their subscribers, no longer hold this row after it is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            if (disposing)
            {
                UnsubscribeFromEvents();
            }
        }

        #region ISelectable Members

        /// <summary>
        /// Selection shows only as a darker background.
        /// </summary>
        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
                if (selected)
                    this.BackColor = SystemColors.Control;
                else
                    this.BackColor = SystemColors.ControlLightLight;
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Top and sill bind to the binding source with updates on property change, so each step of
        /// those boxes writes to the opening at once. The type combo binds its SelectedValue to the
        /// opening's type, while offset and width get their bindings in SetupDataBindings. The unit
        /// converters left null here are set by the constructor.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new Container();
            this.openingIdLabel = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label1 = new Label();
            this.label4 = new Label();
            this.doorTypeComboBox = new ComboBox();
            this.framedOpeningBindingSource = new BindingSource(this.components);
            this.label5 = new Label();
            this.framedOpeningTypeComboBox = new ComboBox();
            this.label6 = new Label();
            this.centerButton = new Button();
            this.sillHeightUpDown = new ALTENOR.Forms.MeasurementUpDown();
            this.heightUpDown = new ALTENOR.Forms.MeasurementUpDown();
            this.offsetUpDown = new ALTENOR.Forms.MeasurementUpDown();
            this.widthUpDown = new ALTENOR.Forms.MeasurementUpDown();
            ((ISupportInitialize)(this.framedOpeningBindingSource)).BeginInit();
            ((ISupportInitialize)(this.sillHeightUpDown)).BeginInit();
            ((ISupportInitialize)(this.heightUpDown)).BeginInit();
            ((ISupportInitialize)(this.offsetUpDown)).BeginInit();
            ((ISupportInitialize)(this.widthUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // openingIdLabel
            // 
            this.openingIdLabel.AutoSize = true;
            this.openingIdLabel.ForeColor = Color.DarkGreen;
            this.openingIdLabel.Location = new Point(1, 6);
            this.openingIdLabel.Name = "openingIdLabel";
            this.openingIdLabel.Size = new Size(59, 13);
            this.openingIdLabel.TabIndex = 0;
            this.openingIdLabel.Text = "Opening 1:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(150, 32);
            this.label2.Name = "label2";
            this.label2.Size = new Size(35, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Width";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(257, 32);
            this.label3.Name = "label3";
            this.label3.Size = new Size(26, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Top";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(23, 32);
            this.label1.Name = "label1";
            this.label1.Size = new Size(35, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Offset";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(61, 6);
            this.label4.Name = "label4";
            this.label4.Size = new Size(30, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Door";
            // 
            // doorTypeComboBox
            // 
            this.doorTypeComboBox.FormattingEnabled = true;
            this.doorTypeComboBox.Location = new Point(97, 3);
            this.doorTypeComboBox.Name = "doorTypeComboBox";
            this.doorTypeComboBox.Size = new Size(149, 21);
            this.doorTypeComboBox.TabIndex = 4;
            this.doorTypeComboBox.SelectedIndexChanged += new EventHandler(this.doorTypeComboBox_SelectedIndexChanged);
            this.doorTypeComboBox.Enter += new EventHandler(this.doorTypeComboBox_Enter);
            // 
            // framedOpeningBindingSource
            // 
            this.framedOpeningBindingSource.DataSource = typeof(Data.FramedOpening);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(252, 6);
            this.label5.Name = "label5";
            this.label5.Size = new Size(31, 13);
            this.label5.TabIndex = 3;
            this.label5.Text = "Type";
            // 
            // framedOpeningTypeComboBox
            // 
            this.framedOpeningTypeComboBox.DataBindings.Add(new Binding("SelectedValue", this.framedOpeningBindingSource, "FramedOpeningType", true));
            this.framedOpeningTypeComboBox.FormattingEnabled = true;
            this.framedOpeningTypeComboBox.Location = new Point(289, 3);
            this.framedOpeningTypeComboBox.Name = "framedOpeningTypeComboBox";
            this.framedOpeningTypeComboBox.Size = new Size(144, 21);
            this.framedOpeningTypeComboBox.TabIndex = 5;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(352, 32);
            this.label6.Name = "label6";
            this.label6.Size = new Size(20, 13);
            this.label6.TabIndex = 1;
            this.label6.Text = "Sill";
            // 
            // centerButton
            // 
            this.centerButton.FlatAppearance.BorderColor = SystemColors.ControlDark;
            this.centerButton.FlatStyle = FlatStyle.Flat;
            this.centerButton.Location = new Point(118, 30);
            this.centerButton.Name = "centerButton";
            this.centerButton.Size = new Size(21, 21);
            this.centerButton.TabIndex = 6;
            this.centerButton.Text = "C";
            this.centerButton.UseVisualStyleBackColor = true;
            this.centerButton.Click += new EventHandler(this.centerButton_Click);
            // 
            // sillHeightUpDown
            // 
            this.sillHeightUpDown.DataBindings.Add(new Binding("MetricValue", this.framedOpeningBindingSource, "SillHeight", true, DataSourceUpdateMode.OnPropertyChanged));
            this.sillHeightUpDown.DecimalPlaces = 1;
            this.sillHeightUpDown.Location = new Point(378, 30);
            this.sillHeightUpDown.MetricMax = 100D;
            this.sillHeightUpDown.MetricMin = 0D;
            this.sillHeightUpDown.MetricValue = 0D;
            this.sillHeightUpDown.Name = "sillHeightUpDown";
            this.sillHeightUpDown.Size = new Size(55, 20);
            this.sillHeightUpDown.TabIndex = 3;
            this.sillHeightUpDown.UnitConverter = null;
            this.sillHeightUpDown.Leave += new EventHandler(this.sillHeightUpDown_Leave);
            this.sillHeightUpDown.Enter += new EventHandler(this.sillHeightUpDown_Enter);
            // 
            // heightUpDown
            // 
            this.heightUpDown.DataBindings.Add(new Binding("MetricValue", this.framedOpeningBindingSource, "Top", true, DataSourceUpdateMode.OnPropertyChanged));
            this.heightUpDown.DecimalPlaces = 1;
            this.heightUpDown.Location = new Point(291, 30);
            this.heightUpDown.MetricMax = 100D;
            this.heightUpDown.MetricMin = 0D;
            this.heightUpDown.MetricValue = 0D;
            this.heightUpDown.Name = "heightUpDown";
            this.heightUpDown.Size = new Size(55, 20);
            this.heightUpDown.TabIndex = 2;
            this.heightUpDown.UnitConverter = null;
            this.heightUpDown.Leave += new EventHandler(this.heightUpDown_Leave);
            this.heightUpDown.Enter += new EventHandler(this.heightUpDown_Enter);
            // 
            // offsetUpDown
            // 
            this.offsetUpDown.DecimalPlaces = 1;
            this.offsetUpDown.Location = new Point(64, 30);
            this.offsetUpDown.MetricMax = 10D;
            this.offsetUpDown.MetricMin = 0D;
            this.offsetUpDown.MetricValue = 0D;
            this.offsetUpDown.Name = "offsetUpDown";
            this.offsetUpDown.Size = new Size(55, 20);
            this.offsetUpDown.TabIndex = 0;
            this.offsetUpDown.UnitConverter = null;
            this.offsetUpDown.Leave += new EventHandler(this.offsetUpDown_Leave);
            this.offsetUpDown.Enter += new EventHandler(this.offsetUpDown_Enter);
            // 
            // widthUpDown
            // 
            this.widthUpDown.DecimalPlaces = 1;
            this.widthUpDown.Location = new Point(191, 30);
            this.widthUpDown.MetricMax = 10D;
            this.widthUpDown.MetricMin = 0D;
            this.widthUpDown.MetricValue = 0D;
            this.widthUpDown.Name = "widthUpDown";
            this.widthUpDown.Size = new Size(55, 20);
            this.widthUpDown.TabIndex = 1;
            this.widthUpDown.UnitConverter = null;
            this.widthUpDown.Leave += new EventHandler(this.widthUpDown_Leave);
            this.widthUpDown.Enter += new EventHandler(this.widthUpDown_Enter);
            // 
            // FramedOpeningControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.centerButton);
            this.Controls.Add(this.framedOpeningTypeComboBox);
            this.Controls.Add(this.doorTypeComboBox);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.sillHeightUpDown);
            this.Controls.Add(this.heightUpDown);
            this.Controls.Add(this.offsetUpDown);
            this.Controls.Add(this.widthUpDown);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.openingIdLabel);
            this.Name = "FramedOpeningControl";
            this.Size = new Size(440, 54);
            ((ISupportInitialize)(this.framedOpeningBindingSource)).EndInit();
            ((ISupportInitialize)(this.sillHeightUpDown)).EndInit();
            ((ISupportInitialize)(this.heightUpDown)).EndInit();
            ((ISupportInitialize)(this.offsetUpDown)).EndInit();
            ((ISupportInitialize)(this.widthUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// One door-list entry in one of three forms: a plain DoorType, a user door model with or
        /// without the opening's current door, or a door with no known model. The opening and
        /// markup factor are kept so that ToString can price the entry for the opening's current
        /// size.
        /// </summary>
        public class DoorWrapper
        {
            Data.DoorType doorType;
            Data.DoorModel doorModel;
            Data.Door door;
            Data.FramedOpening framedOpening;
            double totalDoorMarkupFactor;

            public DoorWrapper(Data.FramedOpening framedOpening, Data.DoorType doorType, double totalDoorMarkupFactor)
            {
                this.framedOpening = framedOpening;
                this.doorType = doorType;
                this.totalDoorMarkupFactor = totalDoorMarkupFactor;
            }

            public DoorWrapper(Data.FramedOpening framedOpening, 
                Data.DoorModel doorModel, Data.Door door, double totalDoorMarkupFactor)
            {
                this.framedOpening = framedOpening;
                this.doorModel = doorModel;
                this.door = door;
                this.totalDoorMarkupFactor = totalDoorMarkupFactor;
            }

            public Data.DoorType DoorType { get { return doorType; } }
            public Data.DoorModel DoorModel { get { return doorModel; } }
            public Data.Door Door { get { return door; } set { this.door = value; } }
            
            /// <summary>
            /// A plain type shows its enum description, and a door alone shows its name and
            /// marked-up cost. A model shows its name with the price of the size that fits the
            /// opening, or a note when none fits. A model holding a door shows the door's stored
            /// cost, plus a new price when the size's cost differs. Costs are multiplied by the
            /// markup factor, so 500 with factor 1.32 shows as 660 before formatting.
            /// </summary>
            public override string ToString()
            {
                string s;
                if (doorModel == null)
                {
                    if (door == null)
                    {
                        s = Presentation.StringUtil.GetEnumDescription(doorType);
                    }
                    else
                    {
                        s = door.Name + " (" + 
                            Presentation.StringUtil.GetPriceString(door.Cost * (decimal)totalDoorMarkupFactor) + ")";
                    }
                }
                else
                {
                    s = doorModel.Name;
                    Data.DoorModelSize size = doorModel.GetSize(framedOpening.Width, framedOpening.Top);
                    if (door == null)
                    {
                        if (size == null)
                        {
                            s += " (not available for this size)";
                        }
                        else
                        {
                            s += " (" +
                                Presentation.StringUtil.GetPriceString(size.Cost * (decimal)totalDoorMarkupFactor) + ")";
                        }
                    }
                    else
                    {
                        s += " (" +
                            Presentation.StringUtil.GetPriceString(door.Cost * (decimal)totalDoorMarkupFactor);

                        // Only a difference between the stored door cost and the size's current
                        // cost adds the second price.
                        if (size != null && !Data.Comparer.ArePricesEqual(door.Cost, size.Cost))
                        {
                            s += ", new price: " + Presentation.StringUtil.GetPriceString(size.Cost * (decimal)totalDoorMarkupFactor);
                        }
                        s += ")";
                    }
                }
                return s;
            }
        }
    }
}
