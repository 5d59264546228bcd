using System;

namespace evdarex
{
    ///<summary>Converter parameters.</summary>
    public class Unity_ModelFactoryParameters
    {
        ///<returns>An instance of the converter parameters.</returns>
        public Unity_ModelFactoryParameters()
        {
            // The scale is multiplied by the global factor of 1000 during conversion, so 1.0 gives
            // 1000 model units for each Unity unit.
            myScaleFactor = 1.0f;
            // Z-up is on by default, so Unity's y and z components are swapped unless this option
            // is turned off.
            myZAxisUp = true;
        }

        ///<summary>This coefficient is applied in the model construction process to all coordinates (global scale). The default is 1.0.</summary>
        public void SetScaleFactor (Single theScaleFactor)
        {
            myScaleFactor = theScaleFactor;
        }

        /// <returns>The scale factor.</returns>
        public Single ScaleFactor() { return myScaleFactor; }

        ///<summary>
        ///This option defines the direction of the Z-axis when constructing the model. True enables the Z axis to be directed upwards (default). 
        ///That axis is directed towards the observer when the option is off. 
        ///In Unity the Y axis is generally associated with an "up" place (just like the Z axis is the "up" place when using AutoCAD or 3ds Max).
        /// </summary>
        public void SetAdaptToRightHandedCoordinateSystem (Boolean theOption)
        {
            myZAxisUp = theOption;
        }

        /// <returns>Z-axis orientation option.</returns>
        public Boolean AdaptToRightHandedCoordinateSystem() { return myZAxisUp; }

        private Single myScaleFactor;
        private Boolean myZAxisUp;
    };
}
