/*
 * Geographic helpers: a longitude/latitude pair and a great-circle distance between two such
 * points.
 */
using System;

namespace Zalvotia.Ics.Gbjl
{
    public class MapHelper
    {
        public class LngLat
        {
            public LngLat(double lng, double lat)
            {
                Lng = lng;
                Lat = lat;
            }
            /// <summary>
            /// Expects at least two elements, longitude at index 0 and latitude at index 1.
            /// </summary>
            public LngLat(double[] lnglat)
            {
                Lng = lnglat[0];
                Lat = lnglat[1];
            }
            public double Lng { get; set; }
            public double Lat { get; set; }
        }
        /// <summary>
        /// Haversine formula on a sphere of radius 6371000, so the result is in metres. For
        /// example, two points one degree of latitude apart on the same meridian give about 111195.
        /// </summary>
        public static double GetDistance(LngLat lnglat1, LngLat lnglat2)
        {
            //地球半径
            double earthRadius = 6371000;
            double radiansA = lnglat1.Lat * Math.PI / 180; // A纬弧度
            double radiansB = lnglat2.Lat * Math.PI / 180; // B纬弧度

            double sinHalfLat = Math.Sin((lnglat2.Lat - lnglat1.Lat) * Math.PI / 180 / 2);
            double sinHalfLng = Math.Sin((lnglat2.Lng - lnglat1.Lng) * Math.PI / 180 / 2);
            double haversine = sinHalfLat * sinHalfLat + Math.Cos(radiansA) * Math.Cos(radiansB) * sinHalfLng * sinHalfLng;
            double centralAngle = 2 * Math.Atan2(Math.Sqrt(haversine), Math.Sqrt(1 - haversine));
            return earthRadius * centralAngle;
        }
    }
}
