/*
 * Holds one plate's lookup result for binding: the chosen manufacturer and plate, its dimensions
 * as display strings, the unit labels and two lists of chevron angles. Every settable property
 * raises PropertyChanged on each assignment, even when the value is unchanged. The plate dialog's
 * view model reacts to the Manufacturer and Plate notices by loading plates and plate data.
 * PlateDB fills the dimension, unit and angle members, so values from the user databank arrive
 * with a leading "*".
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.InteropServices;

// ReSharper disable once CheckNamespace
namespace BelneLia.EDR.Components.UtilityForms.SearchPlateDB
{
    /// <summary>
    /// ComVisible(false) keeps this type hidden from COM callers even if the assembly is
    /// COM-visible.
    /// </summary>
    [ComVisible(false)]
    public class SearchPlateDBResult : INotifyPropertyChanged
    {
        #region Members
        private string _AreaUnit;
        private string _ChevronAngle;
        private string _CompressedPlatePitch;
        private string _FlowWidthBetweenGaskets;
        private string _HorizontalPortCentreDistance;
        private string _LongUnit;
        private string _Manufacturer;
        private string _NumberOfPlatesForArea;
        private string _OtherChevronAngle;
        private string _Plate;
        private string _PlateArea;
        private string _PlateThickness;
        private string _PortDiameter;
        /// <summary>
        /// Null until a plate with a positive unit system has been filled; PlateDB then stores 1 or
        /// 2, swapped from the databank's value.
        /// </summary>
        private int? _UnitsSystem;
        private string _VerticalPortCentreDistance;
        /// <summary>
        /// Both angle lists are created once and are only cleared and refilled afterwards, so
        /// bindings to them keep working across plates.
        /// </summary>
        private readonly ObservableCollection<string> _Angles = new ObservableCollection<string>();
        
        private ObservableCollection<string> _otherangles=new ObservableCollection<string>();
        #endregion

        #region Public properties
        public int? UnitsSystem
        {
            get { return _UnitsSystem; }
            set
            {
                _UnitsSystem = value;
                Notify("UnitsSystem");
            }
        }

        public string Manufacturer
        {
            get { return _Manufacturer; }
            set
            {
                _Manufacturer = value;
                Notify("Manufacturer");
            }
        }

        public string Plate
        {
            get { return _Plate; }
            set
            {
                _Plate = value;
                Notify("Plate");
            }
        }

        /// <summary>
        /// ChevronAngle and OtherChevronAngle are set by the view model from the angle lists after
        /// a plate is loaded.
        /// </summary>
        public string ChevronAngle
        {
            get { return _ChevronAngle; }
            set
            {
                _ChevronAngle = value;
                Notify("ChevronAngle");
            }
        }

        public string OtherChevronAngle
        {
            get { return _OtherChevronAngle; }
            set
            {
                _OtherChevronAngle = value;
                Notify("OtherChevronAngle");
            }
        }

        public string HorizontalPortCentreDistance
        {
            get { return _HorizontalPortCentreDistance; }
            set
            {
                _HorizontalPortCentreDistance = value;
                Notify("HorizontalPortCentreDistance");
            }
        }

        public string VerticalPortCentreDistance
        {
            get { return _VerticalPortCentreDistance; }
            set
            {
                _VerticalPortCentreDistance = value;
                Notify("VerticalPortCentreDistance");
            }
        }

        public string PlateThickness
        {
            get { return _PlateThickness; }
            set
            {
                _PlateThickness = value;
                Notify("PlateThickness");
            }
        }

        public string CompressedPlatePitch
        {
            get { return _CompressedPlatePitch; }
            set
            {
                _CompressedPlatePitch = value;
                Notify("CompressedPlatePitch");
            }
        }

        public string PortDiameter
        {
            get { return _PortDiameter; }
            set
            {
                _PortDiameter = value;
                Notify("PortDiameter");
            }
        }

        public string FlowWidthBetweenGaskets
        {
            get { return _FlowWidthBetweenGaskets; }
            set
            {
                _FlowWidthBetweenGaskets = value;
                Notify("FlowWidthBetweenGaskets");
            }
        }

        public string PlateArea
        {
            get { return _PlateArea; }
            set
            {
                _PlateArea = value;
                Notify("PlateArea");
            }
        }

        public string NumberOfPlatesForArea
        {
            get { return _NumberOfPlatesForArea; }
            set
            {
                _NumberOfPlatesForArea = value;
                Notify("NumberOfPlatesForArea");
            }
        }

        /// <summary>
        /// Computed from Angles on each read and never notified, so a binding to it does not
        /// refresh when the list changes.
        /// </summary>
        public int NumberOfAngles
        {
            get { return _Angles.Count; }
        }

        public ObservableCollection<string> Angles
        {
            get { return _Angles; }
        }

        /// <summary>
        /// Holds the choices for the other chevron angle: the same values as Angles for default
        /// plates, and the single other angle the view model puts in for user plates.
        /// </summary>
        public ObservableCollection<string> otherangles
        {
            get { return _otherangles; }
        }

        public string LongUnit
        {
            get { return _LongUnit; }
            set
            {
                _LongUnit = value;
                Notify("LongUnit");
            }
        }

        public string AreaUnit
        {
            get { return _AreaUnit; }
            set
            {
                _AreaUnit = value;
                Notify("AreaUnit");
            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name if any handler is attached; names are passed
        /// as literal strings, so a renamed property needs its string changed too.
        /// </summary>
        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        #endregion

    }
}
