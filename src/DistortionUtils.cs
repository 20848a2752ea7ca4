/*
 * Turns headset lens measurements into geometry-correction values for a phone screen. Screen sizes
 * are converted from pixels and dpi to millimetres, scale comes from the field-of-view tangents
 * times the lens distance, and the vertical offset comes from the tray alignment.
 */
using System;

namespace TelsaLin
{
    public static class DistortionUtils
    {
        public static void CalculateDistortionForDevice(uint deviceX, uint deviceY, float xdpi, float ydpi, int screenToLensD, int fovO, int fovI,
            int fovT, int fovB, string vAlign, int trayToLensCenterD,
            out float deltaX, out float deltaY, out float scaleX, out float scaleY)
        {
            float deviceSizeX = GetSizeInMm(deviceX, xdpi);
            float deviceSizeY = GetSizeInMm(deviceY, ydpi);

            // Example: 1080 px at 432 dpi is 63.5 mm; with 50° outer and inner angles and distance
            // 42, (1.192 + 1.192) × 42 / 63.5 ≈ 1.58.
            scaleX = (float)((Math.Tan(ConvertToRadians(fovO)) + Math.Tan(ConvertToRadians(fovI))) * screenToLensD / deviceSizeX);
            scaleY = (float)((Math.Tan(ConvertToRadians(fovT)) + Math.Tan(ConvertToRadians(fovB))) * screenToLensD / deviceSizeY);

            // A zero scale, from zero angles or zero distance, is replaced by 1, the identity
            // scale.
            if (scaleX == 0)
                scaleX = 1;

            if (scaleY == 0)
                scaleY = 1;

            deltaX = 0;
            if (vAlign != "Center")
            {
                // Offset as a fraction of screen height: 112.9 mm high with tray distance 35 gives
                // (56.4 − 35) / 112.9 ≈ 0.19 for Top and −0.19 for Bottom.
                deltaY = deviceSizeY / 2.0f - trayToLensCenterD;
                deltaY = deltaY / deviceSizeY;
                if (vAlign == "Bottom")
                {
                    deltaY = deltaY * (-1);
                }
            }
            else
            {
                deltaY = 0;
            }
        }

        public static float GetSizeInMm(uint sizeInPixels, float dpi)
        {
            return (sizeInPixels / dpi) * 25.4f;
        }

        public static double ConvertToRadians(double angle)
        {
            return (System.Math.PI / 180) * angle;
        }
    }
}
