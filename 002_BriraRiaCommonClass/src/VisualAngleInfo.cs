/*
 * Mutable settings object holding grid sizes, current and start indexes, a view mode and camera
 * dimensions. Its properties are plain get/set accessors that apply no checks to the values set.
 */
namespace BriraRia.CommonClass
{
    public class VisualAngleInfo
    {
        #region "私有成员变量定义"
        /// <summary>
        /// The first flag starts true, the second false, and the view mode starts at AllPointView.
        /// </summary>
        private bool _isContinue = true;
        private bool _isBigVisualAngle = false;
        /// <summary>
        /// PixelCol and PixelRow start at 3 each, and nothing limits them to positive values.
        /// </summary>
        private int _pixelCol = 3;
        private int _pixelRow = 3;
        /// <summary>
        /// The current and start indexes start at zero and are not checked against PixelCol or
        /// PixelRow.
        /// </summary>
        private int _currentCol = 0;
        private int _currentRow = 0;
        private LedViewType _ledViewType = LedViewType.AllPointView;
        private int _startCol = 0;
        private int _startRow = 0;
        /// <summary>
        /// PixColsInSubVisualAngle and PixRowsInSubVisualAngle default to 128 each, and the camera
        /// values default to 224 columns by 150 rows.
        /// </summary>
        private int _pixColsInSubVisualAngle = 128;
        private int _pixRowsInSubVisualAngle = 128;
        private int _cameraCol = 224;
        private int _cameraRow = 150;
        #endregion

        #region "公共属性"
        public bool IsContinue
        {
            get { return _isContinue; }
            set { _isContinue = value; }
        }

        public bool IsBigVisualAngle
        {
            get { return _isBigVisualAngle; }
            set { _isBigVisualAngle = value; }
        }

        public int PixelCol
        {
            get { return _pixelCol; }
            set { _pixelCol = value; }
        }

        public int PixelRow
        {
            get { return _pixelRow; }
            set { _pixelRow = value; }
        }

        /// <summary>
        /// CurrentCol and CurrentRow are stored as given, and no code here advances or wraps them.
        /// </summary>
        public int CurrentCol
        {
            get { return _currentCol; }
            set { _currentCol = value; }
        }

        public int CurrentRow
        {
            get { return _currentRow; }
            set { _currentRow = value; }
        }

        public LedViewType LedViewType
        {
            get { return _ledViewType; }
            set { _ledViewType = value; }
        }

        public int StartCol
        {
            get { return _startCol; }
            set { _startCol = value; }
        }

        public int StartRow
        {
            get { return _startRow; }
            set { _startRow = value; }
        }

        public int PixColsInSubVisualAngle
        {
            get { return _pixColsInSubVisualAngle; }
            set { _pixColsInSubVisualAngle = value; }
        }

        public int PixRowsInSubVisualAngle
        {
            get { return _pixRowsInSubVisualAngle; }
            set { _pixRowsInSubVisualAngle = value; }
        }

        public int CameraCol
        {
            get { return _cameraCol; }
            set { _cameraCol = value; }
        }

        public int CameraRow
        {
            get { return _cameraRow; }
            set { _cameraRow = value; }
        }
        #endregion
    }
}
