/*
 * Computes integer layout positions for three groups of image enhancement controls: an input range
 * pair, a sharpness chain and a noise chain. Each group adds fixed gaps and adjustable offsets to
 * a starting value, and each later position builds on the previous one, so changing one input
 * shifts every position after it. Positions are computed on demand in getters and never stored.
 * Every setter raises PropertyChanged for the derived positions of its group, but not for the
 * property that was set.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace GfxUIMetro.Media
{
    public class MediaImageEnhancementCustomizationVM : INotifyPropertyChanged
    {
        /// <summary>
        /// Starting value for InputRangePosition, before the two SCC offsets are added.
        /// </summary>
        private const int inputRangePosition = 6; 

        #region SCC Settings

        private int sccCollapsed;
        private int sCCOptionsCollapsed;

        /// <summary>
        /// Changing this moves both input range positions, so the setter raises notifications for
        /// them.
        /// </summary>
        public int SCCCollapsed
        {
            get { return sccCollapsed; }
            set { sccCollapsed = value; UpdateInputRangePosition(); }
        }
        public int SCCOptionsCollapsed
        {
            get { return sCCOptionsCollapsed; }
            set { sCCOptionsCollapsed = value; UpdateInputRangePosition(); }
        }

        public int InputRangePosition
        {
            // Example: with SCCCollapsed 1 and SCCOptionsCollapsed 2 this gives 6 + 1 + 2 = 9, and
            // InputRangeOptionsPosition becomes 11.
            get { return inputRangePosition + SCCCollapsed + SCCOptionsCollapsed; }                
        }

        public int InputRangeOptionsPosition
        {
            get { return InputRangePosition + 2; }
        }

        /// <summary>
        /// Both names are raised because InputRangeOptionsPosition is derived from
        /// InputRangePosition.
        /// </summary>
        public void UpdateInputRangePosition()
        {
            NotifyPropertyChanged("InputRangePosition");
            NotifyPropertyChanged("InputRangeOptionsPosition");
        }

        #endregion

        #region Sharpness Settings

        private int sharpnessControlPosition;
        /// <summary>
        /// Only code in the same assembly can set this starting value; setting it re-raises all
        /// four derived sharpness positions.
        /// </summary>
        internal int SharpnessControlPosition
        {
            get
            {
                return sharpnessControlPosition;
            }
            set
            {
                this.sharpnessControlPosition = value;
                UpdateSharpnessControlPositions();
            }    
        }
           
        /// <summary>
        /// Extra shift applied from SkinToneControlPosition onward, so it also moves the two
        /// positions after it.
        /// </summary>
        private int moveSkinToneControl;
        public int MoveSkinToneControl
        {
            get
            {
                return moveSkinToneControl;
            }
            set
            {
                this.moveSkinToneControl = value;
                UpdateSharpnessControlPositions();
            }
        }

        private int moveSliderSkinTone;
        public int MoveSliderSkinTone
        {
            get
            {
                return moveSliderSkinTone;
            }
            set
            {
                this.moveSliderSkinTone = value;
                UpdateSharpnessControlPositions();
            }
        }

        private int moveImageStabilizationControl;
        public int MoveImageStabilizationControl
        {
            get
            {
                return moveImageStabilizationControl;
            }
            set
            {
                this.moveImageStabilizationControl = value;
                UpdateSharpnessControlPositions();
            }
        }

        /// <summary>
        /// Example with SharpnessControlPosition 10 and all Move offsets 0: sharpness slider 14,
        /// skin tone control 15, skin tone slider 18, image stabilization 19. Setting
        /// MoveSkinToneControl to 2 gives 14, 17, 20, 21.
        /// </summary>
        public int SliderSharpnessPosition
        {
            get
            {
                return SharpnessControlPosition + 4;
            }
        }

        public int SkinToneControlPosition
        {
            get
            {
                return SliderSharpnessPosition + 1 + MoveSkinToneControl;
            }
        }

        public int SliderSkinTonePosition
        {
            get
            {
                return SkinToneControlPosition + 3 + MoveSliderSkinTone;
            }
        }

        public int ImageStabilizationControlPosition
        {
            get
            {
                return SliderSkinTonePosition + 1 + MoveImageStabilizationControl;
            }
        }            

        /// <summary>
        /// All four names are raised together because each getter reads the one before it. A change
        /// to any input can therefore move every later position.
        /// </summary>
        public void UpdateSharpnessControlPositions()
        {
            NotifyPropertyChanged("SliderSharpnessPosition");
            NotifyPropertyChanged("SkinToneControlPosition");
            NotifyPropertyChanged("SliderSkinTonePosition");
            NotifyPropertyChanged("ImageStabilizationControlPosition");
        }

        #endregion // Sharpness

        #region Noise

        private int noiseControlPosition;
        /// <summary>
        /// Only code in the same assembly can set this starting value for the noise chain, which
        /// follows the same pattern as the sharpness chain.
        /// </summary>
        internal int NoiseControlPosition
        {
            get
            {
                return noiseControlPosition;
            }
            set
            {
                this.noiseControlPosition = value;
                UpdateNoiseControlPositions();
            }
        }

        private int moveSliderLuma;
        public int MoveSliderLuma
        {
            get
            {
                return moveSliderLuma;
            }
            set
            {
                this.moveSliderLuma = value;
                UpdateNoiseControlPositions();
            }
        }

        private int moveACEControl;
        public int MoveACEControl
        {
            get
            {
                return moveACEControl;
            }
            set
            {
                this.moveACEControl = value;
                UpdateNoiseControlPositions();
            }
        }

        private int moveFMDControl;
        public int MoveFMDControl
        {
            get
            {
                return moveFMDControl;
            }
            set
            {
                this.moveFMDControl = value;
                UpdateNoiseControlPositions();
            }
        }

        public int DenoiseLumaPosition
        {
            get
            {
                return NoiseControlPosition + 4;
            }
        }

        /// <summary>
        /// MoveSliderLuma shifts this position and, through the chain, ACEControlPosition and
        /// FMDControlPosition.
        /// </summary>
        public int SliderLumaPosition
        {
            get
            {
                return DenoiseLumaPosition + 1 + MoveSliderLuma;
            }
        }

        public int ACEControlPosition
        {
            get
            {
                return SliderLumaPosition + 1 + MoveACEControl;
            }
        }

        /// <summary>
        /// Example with NoiseControlPosition 0 and all offsets 0: denoise luma 4, luma slider 5,
        /// ACE 6, FMD 9.
        /// </summary>
        public int FMDControlPosition
        {
            get
            {
                return ACEControlPosition + 3 + MoveFMDControl;
            }
        }

        public void UpdateNoiseControlPositions()
        {
            // These strings must match the property names exactly, or bound targets will not
            // refresh.
            NotifyPropertyChanged("DenoiseLumaPosition");
            NotifyPropertyChanged("SliderLumaPosition");
            NotifyPropertyChanged("ACEControlPosition");
            NotifyPropertyChanged("FMDControlPosition");
        }
        #endregion // Noise

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when no handler is attached. Derived classes can override it to change how
        /// notifications are raised.
        /// </summary>
        protected virtual void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
