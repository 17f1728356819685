/*
 * View model for a labelled slider that a view binds to for its range, step sizes, value and
 * layout. Every property setter raises change notifications, and Title also refreshes the
 * properties computed from it. Value is stored as given but read back rounded to the decimal
 * places of SmallChange. Every Value assignment is passed on through the ValueChanged callback.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using GfxUIMetro.Display;

namespace GfxUIMetro.CustomControls
{
    public class GfxSliderControlViewModel : BaseViewModel
    {
        /// <summary>
        /// Receives the rounded Value on every Value assignment, even when the number is unchanged;
        /// when null, nothing is called.
        /// </summary>
        public GfxUtils.ValueChangedDelegate ValueChanged;

        private string title;
        private double sliderMinimum;
        private double sliderMaximum;
        private double sliderValue;
        private double tickFrequency;
        private double smallChange;
        private double _largeChange;
        /// <summary>
        /// How many decimals Value is rounded to; only the SmallChange setter changes it, and it
        /// starts at 0.
        /// </summary>
        private int decimalPlaces;
        private double sliderPosition;

        public GfxSliderControlViewModel(string label, double minimum, double maximum, double currentVal, GfxUtils.ValueChangedDelegate valueChangedDelegate, double stepChange)
        {
            Title = label;
            TickFrequency = stepChange;
            // SmallChange is set before Value so the rounding already uses the step's decimals.
            // ValueChanged is assigned last, so setting Value here finds it null and does not call
            // the callback during construction.
            SmallChange = stepChange;
            LargeChange = 1;
            SliderMinimum = minimum;
            SliderMaximum = maximum;
            Value = currentVal;
            ValueChanged = valueChangedDelegate;
        }

        /// <summary>
        /// Steps of 1 leave decimalPlaces at 0, so Value reads back as whole numbers. The minimum
        /// and maximum stay 0 until set.
        /// </summary>
        public GfxSliderControlViewModel()
        {
            TickFrequency = 1;
            SmallChange = 1;
            LargeChange = 1;
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                NotifyPropertyChanged("Title");
                // AutomationName, SliderPosition and SliderRowSpan are computed from Title, so
                // bindings must be told they changed too.
                NotifyPropertyChanged("AutomationName");
                NotifyPropertyChanged("SliderPosition");
                NotifyPropertyChanged("SliderRowSpan");
            }
        } 

        public double SliderMinimum
        {
            get
            {
                return sliderMinimum;
            }
            set
            {
                // Neither bound is checked against the other, and Value is not clamped to them.
                sliderMinimum = value;
                NotifyPropertyChanged("SliderMinimum");
            }
        } 

        public double SliderMaximum
        {
            get
            {
                return sliderMaximum;
            }
            set
            {
                sliderMaximum = value;
                NotifyPropertyChanged("SliderMaximum");
            }
        } 

        public double Value
        {
            get
            {
                // Rounding happens on read, not on write. For example, with decimalPlaces 1 a
                // stored 3.14159 reads back as 3.1.
                return Math.Round(sliderValue, decimalPlaces);
            }
            set
            {
                sliderValue = value;
                NotifyPropertyChanged("Value");
                NotifyPropertyChanged("CurrentValue");
             
                // Runs after both notifications and sends the rounded value, not the raw one.
                SliderChanged();
            }
        } 


        public string CurrentValue 
        {
            get
            {               
                string result = string.Empty;
                // The format is picked by exact comparison with the tick frequency, so any other
                // step gives an empty string. "F" uses the culture's NumberDecimalDigits; for
                // example, tick 0.1 with Value 2.5 gives "2.5" with the culture's decimal
                // separator.
                if (0.01 == tickFrequency)
                {
                    result = Value.ToString("F", CultureInfo.CurrentUICulture);
                }
                else if (0.1 == tickFrequency)
                {
                    result = Value.ToString("F1", CultureInfo.CurrentUICulture);
                }
                else if (1 == tickFrequency)
                {
                    result = Value.ToString(CultureInfo.CurrentUICulture);
                }
                return result;

            } 
        }

        public double TickFrequency
        {
            get
            {
                return tickFrequency;
            }
            set
            {
                tickFrequency = value;
                NotifyPropertyChanged("TickFrequency");
            }

        } 

        public double SmallChange
        {
            get
            {
                return smallChange;
            }
            set
            {
                smallChange = value;
                decimal temp = (decimal)smallChange;
                // Steps of 1 or more skip the loop and keep decimalPlaces as it is.
                if (smallChange < 1)
                {
                 // Counts decimals by scaling up until whole, e.g. 0.01 -> 0.1 -> 1 gives 2, 0.5
                 // gives 1, 0.05 gives 2.
                 while (temp % 1 != 0)
                    {
                        temp = temp * 10;
                        decimalPlaces++;
                    }
                }
                NotifyPropertyChanged("SmallChange");
            }
        }

        public string AutomationName
        {
            get
            {
                // A null or empty Title gives just "SliderValue".
                return Title + "SliderValue";
            }
        }

        public double LargeChange
        {
            get
            {
                return _largeChange;
            }
            set
            {
                _largeChange = value;
                NotifyPropertyChanged("LargeChange");
            }
        }

        public double SliderPosition
        {
            get
            {
                // A null or empty Title gives position 0, otherwise 1.
                return string.IsNullOrEmpty(Title) ? 0d : 1d;
            }
        }

        public double SliderRowSpan
        {
            get
            {
                // A null or empty Title gives a span of 2 rows, otherwise 1.
                return string.IsNullOrEmpty(Title) ? 2d : 1d;
            }
        }

        public void SliderChanged()
        {
            // Also public, so callers can push the current rounded Value to the callback without
            // setting it.
            if (ValueChanged != null)
            {
                ValueChanged(Value);
            }
        } 
    }
}
