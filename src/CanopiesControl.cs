using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ALTENOR.Data;
using ALTENOR.Forms;
using ALTENOR.Presentation;
using WW.Collections.Generic;

namespace ALTENOR {
	/// <summary>
	/// The "Canopies" tab of one wall side: the building's canopies on that side. A canopy is
	/// added, the selected one's offset along the wall, width and projection are edited in the
	/// job's units, or it is removed. MainForm makes one per side and shows the selected side's.
	/// </summary>
	public class CanopiesControl : UserControl {
		private JobPresentation jobPresentation;
		private Side side;
		private Building building;
		// The canopies of this side, in the order of the list box and of Building.Canopies.
		private List<Canopy> canopies = new List<Canopy>();

		public CanopiesControl(JobPresentation jobPresentation, Side side) {
			this.InitializeComponent();

			this.jobPresentation = jobPresentation;
			this.side = side;
			this.SetBuilding();

			this.jobPresentation.JobInstanceChanged += delegate { this.SetBuilding(); };
			this.jobPresentation.SelectedBuildingChanged += delegate { this.SetBuilding(); };
			this.jobPresentation.ReadOnlyChanged += delegate { this.EnableControlsIfAppropriate(); };
			// Mono's BindingSource does not hear the item's XxxChanged events as .NET's does, so
			// the boxes are read again after any change of the job, which may move the limits too.
			this.jobPresentation.Modified += delegate {
				this.UpdateLimits();
				this.canopyBindingSource.ResetBindings(false);
			};
		}

		private Canopy SelectedCanopy {
			get {
				int index = this.canopiesListBox.SelectedIndex;
				return (index >= 0) ? this.canopies[index] : null;
			}
		}

		private void SetBuilding() {
			if (this.building != null) {
				this.building.Canopies.Added -= new ItemEventHandler<Canopy>(canopies_Added);
				this.building.Canopies.Removed -= new ItemEventHandler<Canopy>(canopies_Removed);
			}
			this.building = this.jobPresentation.SelectedBuilding;
			this.building.Canopies.Added += new ItemEventHandler<Canopy>(canopies_Added);
			this.building.Canopies.Removed += new ItemEventHandler<Canopy>(canopies_Removed);

			foreach (MeasurementUpDown upDown in this.upDowns) {
				upDown.UnitConverter = this.jobPresentation.DistanceUnitConverter;
			}
			this.UpdateCanopyList(null);
		}

		/// <summary>
		/// Lists this side's canopies and selects the given one, or the first when it is not
		/// among them.
		/// </summary>
		private void UpdateCanopyList(Canopy canopyToSelect) {
			this.canopies.Clear();
			this.canopiesListBox.Items.Clear();
			foreach (Canopy canopy in this.building.Canopies) {
				if (canopy.Side == this.side) {
					this.canopies.Add(canopy);
					this.canopiesListBox.Items.Add("Canopy " + this.canopies.Count.ToString());
				}
			}
			int index = this.canopies.IndexOf(canopyToSelect);
			if (index < 0 && this.canopies.Count > 0) {
				index = 0;
			}
			this.canopiesListBox.SelectedIndex = index;
			this.UpdateSelectedCanopy();
		}

		private void UpdateSelectedCanopy() {
			Canopy canopy = this.SelectedCanopy;
			if (canopy != null) {
				// The last canopy's limits are lifted first, so they cut none of this one's sizes.
				this.upDowns[0].MetricMax = this.upDowns[1].MetricMax = double.PositiveInfinity;
				FormUtil.SetDataSource(this.canopyBindingSource, canopy);
				this.UpdateLimits();
			} else {
				// The designer's empty source: the boxes keep their values and are disabled.
				this.canopyBindingSource.DataSource = typeof(ALTENOR.Data.Canopy);
			}
			this.EnableControlsIfAppropriate();
		}

		/// <summary>
		/// Keeps the selected canopy on its wall: the offset leaves room for the width and the
		/// width for the offset.
		/// </summary>
		private void UpdateLimits() {
			Canopy canopy = this.SelectedCanopy;
			if (canopy != null) {
				double wallWidth = this.building.GetWall(this.side).Width;
				this.upDowns[0].MetricMax = Math.Max(wallWidth - canopy.Width, 0);
				this.upDowns[1].MetricMax = Math.Max(wallWidth - canopy.Offset, this.upDowns[1].MetricMin);
			}
		}

		private void EnableControlsIfAppropriate() {
			bool readOnlyMode = this.jobPresentation.IsJobReadOnly();
			bool hasSelection = this.SelectedCanopy != null;
			this.addButton.Enabled = !readOnlyMode;
			this.removeButton.Enabled = !readOnlyMode && hasSelection;
			foreach (MeasurementUpDown upDown in this.upDowns) {
				upDown.Enabled = hasSelection;
				upDown.ReadOnly = readOnlyMode;
			}
		}

		private void addButton_Click(object sender, EventArgs e) {
			// A 10 ft by 4 ft canopy at the start of the wall, for the user to size and place.
			Canopy canopy = new Canopy();
			canopy.Side = this.side;
			canopy.Offset = 0;
			canopy.Width = 3.048;
			canopy.Projection = 1.2192;
			// The list follows through the Added event.
			this.building.Canopies.Add(canopy);
		}

		private void removeButton_Click(object sender, EventArgs e) {
			this.building.Canopies.Remove(this.SelectedCanopy);
		}

		private void canopies_Added(object sender, int index, Canopy item) {
			if (item.Side == this.side) {
				this.UpdateCanopyList(item);
			}
		}

		private void canopies_Removed(object sender, int index, Canopy item) {
			if (item.Side == this.side) {
				this.UpdateCanopyList(this.SelectedCanopy == item ? null : this.SelectedCanopy);
			}
		}

		#region Autogenerated code
		private IContainer components;
		private ListBox canopiesListBox;
		private Button addButton;
		private Button removeButton;
		// The offset, width and projection boxes.
		private MeasurementUpDown[] upDowns;
		private BindingSource canopyBindingSource;

		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private T Add<T>(T control, int x, int y) where T : Control {
			control.Location = new Point(x, y);
			control.TabIndex = this.Controls.Count;
			this.Controls.Add(control);
			return control;
		}

		private Button AddButton(string text, int x, EventHandler click) {
			Button button = this.Add(new Button(), x, 96);
			button.Size = new Size(52, 23);
			button.Text = text;
			button.UseVisualStyleBackColor = true;
			button.Click += click;
			return button;
		}

		/// <summary>
		/// Adds a label and, beside it, a box for the canopy's length member, in metres from min up.
		/// </summary>
		private MeasurementUpDown AddUpDown(string text, int y, string member, double min) {
			Label label = this.Add(new Label(), 130, y + 3);
			label.AutoSize = true;
			label.Text = text;
			MeasurementUpDown upDown = new MeasurementUpDown();
			((ISupportInitialize)upDown).BeginInit();
			upDown.DataBindings.Add(new Binding("MetricValue", this.canopyBindingSource, member, true, DataSourceUpdateMode.OnPropertyChanged));
			upDown.DecimalPlaces = 1;
			upDown.MetricMax = double.PositiveInfinity;
			upDown.MetricMin = min;
			upDown.Size = new Size(80, 20);
			this.Add(upDown, 200, y);
			((ISupportInitialize)upDown).EndInit();
			return upDown;
		}

		private void InitializeComponent() {
			this.components = new Container();
			this.canopyBindingSource = new BindingSource(this.components);
			((ISupportInitialize)(this.canopyBindingSource)).BeginInit();
			this.SuspendLayout();
			this.canopyBindingSource.DataSource = typeof(Canopy);
			this.canopiesListBox = this.Add(new ListBox(), 8, 8);
			this.canopiesListBox.IntegralHeight = false;
			this.canopiesListBox.Size = new Size(110, 82);
			this.canopiesListBox.SelectedIndexChanged += delegate { this.UpdateSelectedCanopy(); };
			this.addButton = this.AddButton("Add", 8, this.addButton_Click);
			this.removeButton = this.AddButton("Remove", 66, this.removeButton_Click);
			this.upDowns = new MeasurementUpDown[] {
				this.AddUpDown("Offset", 8, "Offset", 0),
				this.AddUpDown("Width", 34, "Width", 0.3048),
				this.AddUpDown("Projection", 60, "Projection", 0.3048) };
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "CanopiesControl";
			this.Size = new Size(295, 127);
			((ISupportInitialize)(this.canopyBindingSource)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
