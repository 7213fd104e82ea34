namespace BriraRia.Cabinet.CommonClass
{
    /// <summary>
    /// Holds one flag and one curve per colour channel, all set independently; nothing checks that
    /// the three arrays exist or share a length.
    /// </summary>
    public class CabinetCurveInfo
    {
        /// <summary>
        /// Defaults to false, like the other two channel flags; the class never reads any flag
        /// against its curve, so any pairing is up to callers.
        /// </summary>
        private bool _isRedUsePublic;
        public bool IsRedUsePublic
        {
            get { return _isRedUsePublic; }
            set { _isRedUsePublic = value; }
        }

        private bool _isGreenUsePublic;
        public bool IsGreenUsePublic
        {
            get { return _isGreenUsePublic; }
            set { _isGreenUsePublic = value; }
        }

        private bool _isBlueUsePublic;
        public bool IsBlueUsePublic
        {
            get { return _isBlueUsePublic; }
            set { _isBlueUsePublic = value; }
        }

        /// <summary>
        /// Get and set pass the array reference through without copying, so changing elements of a
        /// returned curve changes this object's curve too; it is null until assigned.
        /// </summary>
        private double[] _redCurve;
        public double[] RedCurve
        {
            get { return _redCurve; }
            set { _redCurve = value; }
        }

        private double[] _greenCurve;
        public double[] GreenCurve
        {
            get { return _greenCurve; }
            set { _greenCurve = value; }
        }

        private double[] _blueCurve;
        public double[] BlueCurve
        {
            get { return _blueCurve; }
            set { _blueCurve = value; }
        }
    }

    /// <summary>
    /// Only stores a name and a grid size; Cols and Rows are not checked against each other or
    /// against any data.
    /// </summary>
    public class CainetCorrectInfo
    {
        private string _cabinetName;
        public string CabinetName
        {
            get { return _cabinetName; }
            set { _cabinetName = value; }
        }

        /// <summary>
        /// Defaults to 0 and accepts any int, including zero or negative values, so callers that
        /// size loops or arrays from it must check it.
        /// </summary>
        private int _cols;
        public int Cols
        {
            get { return _cols; }
            set { _cols = value; }
        }

        private int _rows;
        public int Rows
        {
            get { return _rows; }
            set { _rows = value; }
        }
    }

    /// <summary>
    /// Unlike the other boolean holders here, both flags start as true, so a new instance has both
    /// checks enabled until a caller clears them.
    /// </summary>
    public class CabinetErrorTitle
    {
        /// <summary>
        /// 亮度异常判断 确认
        /// </summary>
        public bool ModErrorTitle
        {
            get { return _modErrorTitle; }
            set { _modErrorTitle = value; }
        }
        /// <summary>
        /// The field sits after its property but is initialized before the constructor body runs,
        /// so the getter already returns true on a fresh object.
        /// </summary>
        private bool _modErrorTitle = true;
        /// <summary>
        /// 像素点亮度对比异常判断 确认
        /// </summary>
        public bool ModDiffErrorTitle
        {
            get { return _modDiffErrorTitle; }
            set { _modDiffErrorTitle = value; }
        }
        private bool _modDiffErrorTitle = true;

        /// <summary>
        /// The empty constructor adds no logic; it keeps the field initializers as the only source
        /// of the defaults.
        /// </summary>
        public CabinetErrorTitle() { }
    }

    /// <summary>
    /// Keeps per-channel luminance arrays next to per-channel averages, but the averages are plain
    /// stored values and are never recomputed from the arrays.
    /// </summary>
    public class CabinetRGBLum
    {
        private string _cabinetName;
        public string CabinetName
        {
            get { return _cabinetName; }
            set { _cabinetName = value; }
        }

        /// <summary>
        /// The array is shared by reference like the curve arrays, and unsigned elements cannot
        /// hold negative readings.
        /// </summary>
        private uint[] _redLum;
        public uint[] RedLum
        {
            get { return _redLum; }
            set { _redLum = value; }
        }

        private uint[] _greenLum;
        public uint[] GreenLum
        {
            get { return _greenLum; }
            set { _greenLum = value; }
        }

        private uint[] _blueLum;
        public uint[] BlueLum
        {
            get { return _blueLum; }
            set { _blueLum = value; }
        }

        /// <summary>
        /// A caller must set this itself; for example, setting RedLum to {10, 20} leaves RedAvgLum
        /// at 0.0 until 15.0 is assigned.
        /// </summary>
        private double _redAvgLum;
        public double RedAvgLum
        {
            get { return _redAvgLum; }
            set { _redAvgLum = value; }
        }
        private double _greenAvgLum;
        public double GreenAvgLum
        {
            get { return _greenAvgLum; }
            set { _greenAvgLum = value; }
        }
        private double _blueAvgLum;
        public double BlueAvgLum
        {
            get { return _blueAvgLum; }
            set { _blueAvgLum = value; }
        }

        /// <summary>
        /// The explicit false only repeats the default for bool.
        /// </summary>
        private bool _isTestSelf = false;
        public bool IsTestSelf
        {
            get { return _isTestSelf; }
            set { _isTestSelf = value; }
        }        
    }

    /// <summary>
    /// Four independent doubles, all 0.0 by default; no comparison between a current value and its
    /// threshold happens in this class.
    /// </summary>
    public class ThresholdValueInfo
    {
        private double _currentA;
        public double CurrentA
        {
            get { return _currentA; }
            set { _currentA = value; }
        }
        private double _currentB;
        public double CurrentB
        {
            get { return _currentB; }
            set { _currentB = value; }
        }

        /// <summary>
        /// A default of 0.0 is stored as given, so callers must make sure the threshold has been
        /// set before comparing against it.
        /// </summary>
        private double _thresholdA;
        public double ThresholdA
        {
            get { return _thresholdA; }
            set { _thresholdA = value; }
        }

        private double _thresholdB;
        public double ThresholdB
        {
            get { return _thresholdB; }
            set { _thresholdB = value; }
        }

    }


    /// <summary>
    /// Records, per cabinet, whether each of three error kinds occurred; all three start false.
    /// </summary>
    public class CabinetErrLogInfo
    {
        private string _cabinetName;
        public string CabinetName
        {
            get { return _cabinetName; }
            set { _cabinetName = value; }
        }

        private bool _lumErr;
        public bool LumErr
        {
            get { return _lumErr; }
            set { _lumErr = value; }
        }
        private bool _moduleErr;
        public bool ModuleErr
        {
            get { return _moduleErr; }
            set { _moduleErr = value; }
        }
        private bool _diffModuleErr;
        public bool DiffModuleErr
        {
            get { return _diffModuleErr; }
            set { _diffModuleErr = value; }
        } 
    }

    /// <summary>
    /// Keeps the same three error kinds as integer counts rather than flags.
    /// </summary>
    public class CabinetErrLogInfoNum
    {
        private string _cabinetName;
        public string CabinetName
        {
            get { return _cabinetName; }
            set { _cabinetName = value; }
        }

        /// <summary>
        /// Counts start at 0 and the setter accepts any int, so a negative value is stored without
        /// complaint.
        /// </summary>
        private int _lumErr = 0;
        public int LumErr
        {
            get { return _lumErr; }
            set { _lumErr = value; }
        }

        private int _moduleErr = 0;
        public int ModuleErr
        {
            get { return _moduleErr; }
            set { _moduleErr = value; }
        }

        private int _diffModuleErr = 0;
        public int DiffModuleErr
        {
            get { return _diffModuleErr; }
            set { _diffModuleErr = value; }
        }
    }
}
