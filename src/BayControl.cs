using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using ALTENOR.Data;
using ALTENOR.Forms;
using ALTENOR.Presentation;
using ALTENOR.Validation;

namespace ALTENOR {
	/// <summary>
	/// One row of the wall's bay list, editing the width, elevation and open flag of a single bay.
	/// Width edits are checked against the wall before they are applied, and the other bays absorb
	/// the difference.
	/// </summary>
	public class BayControl : UserControl, ALTENOR.Forms.ISelectable {
		private JobPresentation jobPresentation;
		private Wall wall;
		private Bay bay;
		private bool selected;
		private bool updating;

		public BayControl(JobPresentation jobPresentation, Wall wall, Bay bay) {
			this.InitializeComponent();

			foreach (System.Windows.Forms.Control c in this.Controls) {
				if (!(c is System.Windows.Forms.ComboBox)) {
					// Clicks on labels and the row itself are raised as Enter so the row can be
					// selected. Combo boxes are skipped so their own click still opens the list.
					c.Click += new EventHandler(childControl_Click);
				}
			}

			this.jobPresentation = jobPresentation;
			this.wall = wall;
			this.bayWidthUpDown.UnitConverter = jobPresentation.DistanceUnitConverter;
			this.elevationUpDown.UnitConverter = jobPresentation.DistanceUnitConverter;
			// This setter also replaces the wall with the bay's own wall and resets the width box.
			// The box is set again below, after the handler is attached.
			this.Bay = bay;

			this.bayWidthUpDown.MetricValue = bay.Width;
			this.bayWidthUpDown.ValueChanged += new EventHandler(bayWidthUpDown_ValueChanged);

			// Starts with the loose range. The tight per-bay range is applied only while the width
			// box has focus.
			this.ClearBayWidthConstraints();

			this.SubscribeToJobPresentationEvents();
		}

		public Bay Bay {
			get { return this.bay; }
			set {
				if (this.bay == value) { return; }
				
				// Set while the bay is swapped so that width changes made here are not taken for
				// user edits.
				this.updating = true;

				if (this.bay != null) {
					this.UnsubscribeFromBayEvents();
				}
				
				this.bay = value;
				this.wall = null;
				
				if (this.bay != null) {
					this.wall = this.bay.Wall;
					this.SubscribeToBayEvents();
				}
				// A reused row may show a job of other units.
				this.bayWidthUpDown.UnitConverter = this.jobPresentation.DistanceUnitConverter;
				this.elevationUpDown.UnitConverter = this.jobPresentation.DistanceUnitConverter;
				
				this.UpdateLabels();
				this.SetupDataBindings();

				// Throws if the value is null. The null branch above is not enough to allow a null
				// bay.
				this.bayWidthUpDown.MetricValue = this.bay.Width;

				this.EnableControlsIfAppropriate();

				this.updating = false;
			}
		}

		public bool Updating {
			get { return this.updating; }
			set { this.updating = value; }
		}

		public Control WidthControl {
			get { return this.bayWidthUpDown; }
		}

		public Control IsOpenCheckBox {
			get { return this.isOpenCheckBox; }
		}

		public void UpdateLabels() {
			// The label is one-based, so the first bay shows "Bay 1:". If the bay is not in the
			// wall, IndexOf gives -1 and the label reads "Bay 0:".
			this.bayIdLabel.Text = "Bay " + (this.wall.Bays.IndexOf(this.bay) + 1).ToString() + ":";
		}

		public void UpdateConstraints() {
			// The tight range is kept only while the user is editing. Otherwise a width pushed
			// onto this bay by a neighbour could fall outside it.
			if (this.bayWidthUpDown.Focused) {
				this.UpdateBayWidthConstraints();
			} else {
				this.ClearBayWidthConstraints();
			}
		}

		public bool Selected {
			get { return this.selected; }
			set {
				this.selected = value;

				if (this.selected) {
					this.BackColor = SystemColors.Control;
				} else {
					this.BackColor = SystemColors.ControlLightLight;
				}
			}
		}

		#region Helpers
		//group the bay width constraint method calls together so it is easierto see when we are setting constraints
		public void ClearBayWidthConstraints() {
			// End walls get only a floor and no ceiling. Other walls are held between two fixed
			// bounds, in metres like the other Metric values.
			if (this.wall is EndWall) {
				this.bayWidthUpDown.MetricMin = EndWall.MinBayWidth;
				this.bayWidthUpDown.MetricMax = Double.PositiveInfinity;
			}
			else {
				this.bayWidthUpDown.MetricMin = SideWall.MinBayWidth;
				this.bayWidthUpDown.MetricMax = SideWall.MaxBayWidth;
			}
		}

		private void SetupDataBindings() {
			FormUtil.SetDataSource(this.bayBindingSource, this.bay);
		}

		#region Event handlers for bay
		private void bay_WidthChanged(object sender, EventArgs e) {
			if (!this.updating) {
				this.updating = true;
				this.bayWidthUpDown.MetricValue = bay.Width;
				this.updating = false;
			}
		}
		#endregion

		#region Event handler for bayWidthUpDown
		// start event block
		// validation required event block
		private void bayWidthUpDown_ValueChanged(object sender, EventArgs e) {
			// The guard stops the reset of the box below, and the bay's WidthChanged echo, from
			// running validation again.
			if (!this.updating) {
				this.updating = true;
				double newValue = this.bayWidthUpDown.MetricValue;

				if (this.bay.Width != newValue) {
					// get clone of bay and check if its width can be set to the
					// validation value, so the main bay can be tested here first
					Bay bayClone = CloneUtil.CreateBayClone(this.bay);
					bayClone.Width = newValue;
					bool widthValid = this.BayWidthSet(bayClone);

					if (!widthValid) {
						System.Windows.Forms.MessageBox.Show("Invalid bay width, one or more other bays have width constraints.", "Invalid bay width", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}

					// validate the clone has openings that fit in it
					if (widthValid) {
						List<ValidationError> errors = new List<ValidationError>();
						// Uses the clone's wall, so the roof check sees the neighbour widths as
						// BayWidthSet changed them.
						bayClone.Wall.ValidateRoof(null, errors);

						if (ValidationError.GetNrOrErrors(errors) > 0) {
							widthValid = false;
							System.Windows.Forms.MessageBox.Show("Invalid bay width, one or more openings' dimensions are constrained by the roof.", "Invalid bay width", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
					}

					// we have a valid width for the bay so now to the bay in the
					// actual job and make sure it is valid
					if (widthValid) {
						List<ValidationError> errors = new List<ValidationError>();
						WallValidator.ValidateParapet(null, bayClone.Wall, errors);

						if (ValidationError.GetNrOrErrors(errors) > 0) {
							widthValid = false;
							ValidationMessagesDialog validationDialog = new ValidationMessagesDialog(errors, jobPresentation);
							validationDialog.ShowDialog();
						}
					}

					if (widthValid) {
						// if successful then 
						this.bay.Width = newValue;
						// Runs the redistribution again, this time on the real bays, so the
						// neighbours take up the change.
						this.BayWidthSet(this.bay); //Updates the other bays widths
						this.UpdateBayWidthConstraints();
					}
					else {
						// reset bay to stored unchanged width
						this.bayWidthUpDown.MetricValue = this.bay.Width;
					}
				}

				this.updating = false;
			}
		}
		// end validation required event block
		// end event block

		private bool BayWidthSet(Bay bay) {
			// the wall whose bay the this control represents
			Wall wall = bay.Wall;
			IList<Bay> bays = wall.Bays;

			if (bays.Count == 1) {
				// A wall with a single bay has nothing to take up the difference, so any change is
				// rejected.
				return false;
			}

			bool isEndWallWithCenterBay = wall is EndWall && ((EndWall)wall).IsCenterBay(bay);

			bool setAllClose = true;

			if (isEndWallWithCenterBay) {
				// Here we are in the special case where we have an end wall
				// with 3 or 5 bays. We are either changing the width of one 
				// of the end bays or the center one. If it is one of the end 
				// bays we have to make sure both end bays get adjusted 
				// bewteen their min and max.

				double diff = wall.Width;

				// the first thing to do is, by how much do we have to
				// depress the other bays so that everybody is happy.
				// The variable diff is set to that value

				// at the end of this loop, the variable diff should be 0
				// if the widths were updated okay (so we don't need to do anything)
				foreach (Bay b in bays) {
					// diff is the wall width not covered by the bays. Positive means the other
					// bays must grow, negative means they must shrink.
					diff -= b.Width;
				}

				// This checks to see if we need to enter
				// the while loop to make adjustments to other bays
				if (diff != 0) {
					// The loop stops when the amounts by which the bay widths
					// are adjusted stay the same or nothing was updated

					int MaxLoopCount = 100; // To prevent the while loop from going on indef.
					int LoopCount = 0;
					while ((diff != 0) && (LoopCount < MaxLoopCount)) {
						LoopCount = LoopCount + 1;
						double FirstDiff = diff; // Check to see if adjustments are always the same
						// The remainder is shared equally among the other bays, each capped at its
						// own limit. For example, a remainder of 0.6 over 3 other bays gives 0.2
						// each, unless a bay is capped.
						double WithoutThisBay = diff / (bays.Count - 1);
						bool Updated = false;
						for (int i = 0; i < bays.Count; i++) {
							Bay current = bays[i];
							if (current != bay) {
								double adjustToNewWidth;
								if (diff > 0) {
									adjustToNewWidth = Math.Min(WithoutThisBay, current.GetMaxWidth() - current.Width);
								}
								else {
									adjustToNewWidth = Math.Max(WithoutThisBay, current.GetMinWidthKeepingFramedOpenings() - current.Width);
								}

								if (adjustToNewWidth != 0) {
									current.Width += adjustToNewWidth;
									diff -= adjustToNewWidth;
									Updated = true;
								}
							}
						}
						// Stops when a pass changes nothing, because further passes would repeat
						// it until the cap of 100.
						if ((FirstDiff == diff) || (!Updated)) {
							break;
						}
					}
				}
				// End of the safe while loop

				// If diff should be 0 at this stage then the updates worked
				setAllClose = Comparer.AreApproxEqual(0, diff);
			}
			else {
				double diff = wall.Width;
				foreach (Bay b in bays) {
					diff -= b.Width;
				}

				if (diff > 0) {
					// Walks from the last bay backwards, so the bays at the far end absorb the
					// change first, each only up to its limit.
					for (int i = (bays.Count - 1); i >= 0; i--) {
						Bay current = bays[i];
						if (bay != current) {
							double adjustToNewWidth = Math.Min(diff, current.GetMaxWidth() - current.Width);
							current.Width += adjustToNewWidth;
							diff -= adjustToNewWidth;
							if (diff <= 0) {
								break;
							}
						}
					}
				}
				else if (diff < 0) {
					for (int i = (bays.Count - 1); i >= 0; i--) {
						Bay current = bays[i];
						if (bay != current) {
							double adjustToNewWidth = Math.Max(diff, current.GetMinWidthKeepingFramedOpenings() - current.Width);
							current.Width += adjustToNewWidth;
							diff -= adjustToNewWidth;
							if (diff >= 0) {
								break;
							}
						}
					}
				}
				setAllClose = Comparer.AreApproxEqual(0, diff);
			}
			//end else

			return setAllClose;
		}

		private static Bay GetAdjacentBay(Bay bay, IList<Bay> bays) {
			bool isRight;
			return GetAdjacentBay(bay, bays, out isRight);
		}

		/// <summary>
		/// Returns the bay to the right of the bayControl
		///   unless it is the last one in which case it returns 
		///   the one on the left
		/// </summary>
		private static Bay GetAdjacentBay(Bay bay, IList<Bay> bays, out bool isRight) {
			//Find which bay this bayControl represents
			int index = bays.IndexOf(bay);

			int adjacentIndex = index + 1;

			// For the last bay, the left neighbour is used. With a single bay this gives index -1
			// and throws.
			if (index == (bays.Count - 1)) {
				adjacentIndex = bays.Count - 2;
				isRight = false;
			}
			else {
				isRight = true;
			}
			return bays[adjacentIndex];
		}
		#endregion

		#endregion

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
			if (this.PropertyChanged != null) {
				this.PropertyChanged(this, e);
			}
		}

		private void childControl_Click(object sender, EventArgs e) {
			// Lets a click anywhere on the row act like focusing it.
			this.OnEnter(e);
		}

		private void bayWidthUpDown_Enter(object sender, EventArgs e) {
			this.UpdateBayWidthConstraints();
		}

		private void UpdateBayWidthConstraints() {
			double min = this.bay.GetMinWidthKeepingFramedOpenings();
			double max = this.bay.GetMaxWidth();

			this.bayWidthUpDown.MetricMin = min;
			this.bayWidthUpDown.MetricMax = max;
		}

		private void bayWidthUpDown_Leave(object sender, EventArgs e) {
			this.ClearBayWidthConstraints();
		}

		private void elevationUpDown_Enter(object sender, EventArgs e) {
			// Caps the elevation at 0.6096 below the bay's lowest height while the box is being
			// edited.
			this.elevationUpDown.MetricMax = this.bay.GetLowestHeight() - 0.6096;
		}

		private void elevationUpDown_Leave(object sender, EventArgs e) {
			this.InitBayElevationConstraints();
		}

		private void InitBayElevationConstraints() {
			// This restores a ceiling of 10 on leave, not the designer's 100.
			this.elevationUpDown.MetricMax = 10;
		}

		private void EnableControlsIfAppropriate() {
			bool enableSelectionAndEditingButtons = !this.jobPresentation.IsJobReadOnly();
			bool readOnlyMode = !enableSelectionAndEditingButtons;
			this.bayWidthUpDown.ReadOnly = readOnlyMode;
			this.elevationUpDown.ReadOnly = readOnlyMode;
			this.isOpenCheckBox.Enabled = enableSelectionAndEditingButtons;
		}

		private void SubscribeToJobPresentationEvents() {
			this.jobPresentation.ReadOnlyChanged += new EventHandler(jobPresentation_ReadOnlyChanged);
		}

		private void UnsubscribeFromJobPresentationEvents() {
			this.jobPresentation.ReadOnlyChanged -= new EventHandler(jobPresentation_ReadOnlyChanged);
		}

		private void SubscribeToBayEvents() {
			this.bay.WidthChanged += new EventHandler(bay_WidthChanged);
		}

		private void UnsubscribeFromBayEvents() {
			this.bay.WidthChanged -= new EventHandler(bay_WidthChanged);
		}

		private void jobPresentation_ReadOnlyChanged(object sender, EventArgs e) {
			this.EnableControlsIfAppropriate();
		}

		#region Autogenerated code
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label bayIdLabel;
		private ALTENOR.Forms.MeasurementUpDown bayWidthUpDown;
		private System.Windows.Forms.Label label2;
		private ALTENOR.Forms.MeasurementUpDown elevationUpDown;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.BindingSource bayBindingSource;
		private System.Windows.Forms.CheckBox isOpenCheckBox;

		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);

			// Handlers are removed so the shared job presentation and the bay do not keep this
			// control alive after disposal.
			if (disposing) {
				this.UnsubscribeFromJobPresentationEvents();
				if (this.bay != null) {
					this.UnsubscribeFromBayEvents();
					this.bay = null;
				}
			}
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.bayIdLabel = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.bayBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.elevationUpDown = new ALTENOR.Forms.MeasurementUpDown();
			this.bayWidthUpDown = new ALTENOR.Forms.MeasurementUpDown();
			this.isOpenCheckBox = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.bayBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.elevationUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bayWidthUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// bayIdLabel
			// 
			this.bayIdLabel.AutoSize = true;
			this.bayIdLabel.ForeColor = System.Drawing.Color.RoyalBlue;
			this.bayIdLabel.Location = new System.Drawing.Point(3, 2);
			this.bayIdLabel.Name = "bayIdLabel";
			this.bayIdLabel.Size = new System.Drawing.Size(40, 13);
			this.bayIdLabel.TabIndex = 0;
			this.bayIdLabel.Text = "Bay 1: ";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(172, 2);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(51, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "Elevation";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(66, 2);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(35, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Width";
			// 
			// bayBindingSource
			// 
			this.bayBindingSource.DataSource = typeof(ALTENOR.Data.Bay);
			// 
			// elevationUpDown
			// 
			this.elevationUpDown.DataBindings.Add(new System.Windows.Forms.Binding("MetricValue", this.bayBindingSource, "Elevation", true));
			this.elevationUpDown.DecimalPlaces = 1;
			this.elevationUpDown.Location = new System.Drawing.Point(228, 0);
			this.elevationUpDown.MetricMax = 100;
			this.elevationUpDown.MetricMin = 0;
			this.elevationUpDown.MetricValue = 0;
			this.elevationUpDown.Name = "elevationUpDown";
			this.elevationUpDown.Size = new System.Drawing.Size(62, 20);
			this.elevationUpDown.TabIndex = 1;
			this.elevationUpDown.UnitConverter = null;
			this.elevationUpDown.Enter += new System.EventHandler(this.elevationUpDown_Enter);
			this.elevationUpDown.Leave += new System.EventHandler(this.elevationUpDown_Leave);
			// 
			// bayWidthUpDown
			// 
			this.bayWidthUpDown.DecimalPlaces = 1;
			this.bayWidthUpDown.Location = new System.Drawing.Point(104, 0);
			this.bayWidthUpDown.MetricMax = 100;
			this.bayWidthUpDown.MetricMin = 0;
			this.bayWidthUpDown.MetricValue = 0;
			this.bayWidthUpDown.Name = "bayWidthUpDown";
			this.bayWidthUpDown.Size = new System.Drawing.Size(62, 20);
			this.bayWidthUpDown.TabIndex = 0;
			this.bayWidthUpDown.UnitConverter = null;
			this.bayWidthUpDown.Enter += new System.EventHandler(this.bayWidthUpDown_Enter);
			this.bayWidthUpDown.Leave += new System.EventHandler(this.bayWidthUpDown_Leave);
			// 
			// isOpenCheckBox
			// 
			this.isOpenCheckBox.AutoSize = true;
			this.isOpenCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bayBindingSource, "IsOpen", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.isOpenCheckBox.Location = new System.Drawing.Point(306, 1);
			this.isOpenCheckBox.Name = "isOpenCheckBox";
			this.isOpenCheckBox.Size = new System.Drawing.Size(52, 17);
			this.isOpenCheckBox.TabIndex = 3;
			this.isOpenCheckBox.Text = "Open";
			this.isOpenCheckBox.UseVisualStyleBackColor = true;
			// 
			// BayControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.isOpenCheckBox);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.elevationUpDown);
			this.Controls.Add(this.bayWidthUpDown);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.bayIdLabel);
			this.Name = "BayControl";
			this.Size = new System.Drawing.Size(375, 22);
			this.Click += new System.EventHandler(this.childControl_Click);
			((System.ComponentModel.ISupportInitialize)(this.bayBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.elevationUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bayWidthUpDown)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
