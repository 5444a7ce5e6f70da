/*
 * Maps a file extension, given with its leading dot and in any letter case, to a 2D or 3D point
 * file format. .dat is binary for both; .txt, and .asc for 3D only, are text; any other extension
 * is Unknown.
 */
using System;


namespace Geometry
{
   public class GeometryCommon
   {
		#region Static methods

		#region UI
		public static Point2DFileType Check2DPointFileType (string ext)
		{
			switch (ext.ToLower()) {
			case ".txt":
				return Point2DFileType.Text;
			case ".dat":
				return Point2DFileType.Binary;
			case ".ipd":
				return Point2DFileType.Proprietary;
			default:
				return Point2DFileType.Unknown;
			}
		}

		public static Point3DFileType Check3DPointFileType (string ext)
		{
			switch (ext.ToLower ()) {
			case ".txt":
				return Point3DFileType.Text;
			case ".asc":
				return Point3DFileType.Text;
			case ".stl":
				return Point3DFileType.Binary;
            case ".dat":
               return Point3DFileType.Binary;
            case ".gpd":
               return Point3DFileType.Proprietary;
            default:
               return Point3DFileType.Unknown;
            }
         }
         #endregion

      #endregion
   }
}
