using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ALTENOR.Presentation;

namespace ALTENOR.Forms
{
    /// <summary>
    /// An up-down box for a length. The program works in metres (MetricValue, MetricMin,
    /// MetricMax); the box shows the value in the unit of its UnitConverter, or in metres when it
    /// has none.
    /// </summary>
    public class MeasurementUpDown : NumericUpDownEx
    {
        // Doubles beyond this do not fit a decimal; (decimal)double would throw.
        private const double DecimalLimit = 7.9e28;

        private UnitConverter unitConverter;
        private double metricValue;
        private double metricMin;
        private double metricMax = 100;
        // Set while this class itself moves Value, so OnValueChanged does not take the shown
        // (rounded, maybe other-unit) number back as a user edit.
        private bool settingValue;
        // Set while a new range moves the value; that is no edit, so ValueChanged is not raised.
        private bool changingRange;
        private readonly List<INotifyPropertyChanged> notifyingSources = new List<INotifyPropertyChanged>();

        /// <summary>
        /// Raised when MetricValue changes, by the user or by code. Data bindings to
        /// "MetricValue" with DataSourceUpdateMode.OnPropertyChanged push on this event.
        /// </summary>
        public event EventHandler MetricValueChanged;

        public MeasurementUpDown()
        {
            this.DataBindings.CollectionChanged += new CollectionChangeEventHandler(this.DataBindings_CollectionChanged);
        }

        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UnitConverter UnitConverter
        {
            get { return this.unitConverter; }
            set
            {
                this.unitConverter = value;
                // The range and the shown value are both recomputed in the new unit.
                this.UpdateRangeAndValue();
            }
        }

        [Bindable(true)]
        [DefaultValue(0D)]
        public double MetricValue
        {
            get
            {
                // Typed text reaches Value only when the box is left, and a binding may read this
                // before that; so it is taken in here too.
                if (this.UserEdit)
                {
                    this.ValidateEditText();
                }
                return this.metricValue;
            }
            set
            {
                double oldValue = this.metricValue;
                decimal shown = ToDecimal(this.ToTargetUnit(value));
                // The box refuses values outside its range, so the value is held to the nearest
                // bound, in metres as well as on screen.
                if (shown < this.Minimum)
                {
                    shown = this.Minimum;
                    value = this.metricMin;
                }
                else if (shown > this.Maximum)
                {
                    shown = this.Maximum;
                    value = this.metricMax;
                }
                // The field is set before Value, so ValueChanged handlers read the new metres.
                this.metricValue = value;
                this.SetShownValue(shown);
                if (oldValue != this.metricValue)
                {
                    this.OnMetricValueChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The lowest value in metres.
        /// </summary>
        [DefaultValue(0D)]
        public double MetricMin
        {
            get { return this.metricMin; }
            set
            {
                this.metricMin = value;
                this.UpdateRangeAndValue();
            }
        }

        /// <summary>
        /// The highest value in metres. +Infinity and double.MaxValue mean no ceiling; they are
        /// held to the largest decimal on screen.
        /// </summary>
        [DefaultValue(100D)]
        public double MetricMax
        {
            get { return this.metricMax; }
            set
            {
                this.metricMax = value;
                this.UpdateRangeAndValue();
            }
        }

        /// <summary>
        /// Typed text is taken in before the Leave handlers run, while the limits that an Enter
        /// handler set still hold it.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            if (this.UserEdit)
            {
                this.ValidateEditText();
            }
            base.OnLeave(e);
        }

        protected override void OnValueChanged(EventArgs e)
        {
            if (this.changingRange)
            {
                return;
            }
            if (this.settingValue)
            {
                base.OnValueChanged(e);
                return;
            }
            // The user changed the number: the metres follow it.
            this.metricValue = this.ShownToMetric(this.Value);
            base.OnValueChanged(e);
            this.OnMetricValueChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Mono's bindings to a plain object follow its XxxChanged events only, not PropertyChanged,
        /// so the box listens itself: a value its source refused or moved is shown again.
        /// </summary>
        private void DataBindings_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            foreach (INotifyPropertyChanged source in this.notifyingSources)
            {
                source.PropertyChanged -= new PropertyChangedEventHandler(this.source_PropertyChanged);
            }
            this.notifyingSources.Clear();
            foreach (Binding binding in this.DataBindings)
            {
                INotifyPropertyChanged source = binding.DataSource as INotifyPropertyChanged;
                if (source != null && !this.notifyingSources.Contains(source))
                {
                    source.PropertyChanged += new PropertyChangedEventHandler(this.source_PropertyChanged);
                    this.notifyingSources.Add(source);
                }
            }
        }

        private void source_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (Binding binding in this.DataBindings)
            {
                if (binding.DataSource == sender && binding.BindingMemberInfo.BindingField == e.PropertyName)
                {
                    binding.ReadValue();
                }
            }
        }

        protected virtual void OnMetricValueChanged(EventArgs e)
        {
            if (this.MetricValueChanged != null)
            {
                this.MetricValueChanged(this, e);
            }
        }

        /// <summary>
        /// Sets Minimum and Maximum from the metric bounds and shows the value again. A value
        /// outside the new bounds is held to the nearest one.
        /// </summary>
        private void UpdateRangeAndValue()
        {
            double oldValue = this.metricValue;
            if (this.metricMin <= this.metricMax)
            {
                this.metricValue = Math.Max(this.metricMin, Math.Min(this.metricMax, this.metricValue));
            }
            this.changingRange = true;
            try
            {
                // NumericUpDown moves the other bound when one passes it, so this order works
                // whichever way the range moves.
                this.Minimum = ToDecimal(this.ToTargetUnit(this.metricMin));
                this.Maximum = ToDecimal(this.ToTargetUnit(this.metricMax));
                this.Value = this.Clamp(ToDecimal(this.ToTargetUnit(this.metricValue)));
            }
            finally
            {
                this.changingRange = false;
            }
            if (oldValue != this.metricValue)
            {
                this.OnMetricValueChanged(EventArgs.Empty);
            }
        }

        private void SetShownValue(decimal shown)
        {
            this.settingValue = true;
            try
            {
                this.Value = shown;
            }
            finally
            {
                this.settingValue = false;
            }
        }

        /// <summary>
        /// A shown value on a bound gives the bound itself, so stepping to the end of the range
        /// reaches the exact limit rather than its rounded conversion.
        /// </summary>
        private double ShownToMetric(decimal shown)
        {
            if (shown == this.Minimum)
            {
                return this.metricMin;
            }
            if (shown == this.Maximum)
            {
                return this.metricMax;
            }
            return this.FromTargetUnit((double)shown);
        }

        private decimal Clamp(decimal shown)
        {
            if (shown < this.Minimum)
            {
                return this.Minimum;
            }
            if (shown > this.Maximum)
            {
                return this.Maximum;
            }
            return shown;
        }

        private double ToTargetUnit(double metres)
        {
            return this.unitConverter != null ? this.unitConverter.ToTargetUnit(metres) : metres;
        }

        private double FromTargetUnit(double shown)
        {
            return this.unitConverter != null ? this.unitConverter.FromTargetUnit(shown) : shown;
        }

        private static decimal ToDecimal(double value)
        {
            if (double.IsNaN(value))
            {
                return 0m;
            }
            if (value >= DecimalLimit)
            {
                return decimal.MaxValue;
            }
            if (value <= -DecimalLimit)
            {
                return decimal.MinValue;
            }
            return (decimal)value;
        }
    }
}
