    /*
     * Groups three separate double arrays for red, green and blue luminance as settable
     * properties. Nothing here allocates them or keeps their lengths equal, so each stays null
     * until assigned.
     */
    namespace BriraRia.CommonClass
    {
        public class VisualAngleColorLum
    {
        #region "私有成员变量定义"
        private double[] _redLum;
        private double[] _greenLum;
        private double[] _blueLum;
        #endregion

        #region "公共属性"
        public double[] RedLum
        {
            get { return _redLum; }
            set { _redLum = value; }
        }

        public double[] GreenLum
        {
            get { return _greenLum; }
            set { _greenLum = value; }
        }

        public double[] BlueLum
        {
            get { return _blueLum; }
            set { _blueLum = value; }
        }
        #endregion
    }
}
