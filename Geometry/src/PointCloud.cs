/*
 * Holds an ordered list of GroundPoint objects behind the IList interface and keeps a cached
 * BoundingBox in step with edits. Adding points grows the box by merging. Removals rebuild it from
 * all points only when a removed point lay on its border or when many points go at once, and
 * replacing a point always rebuilds it. Static Load overloads wrap the arrays returned by
 * GroundPoint.Load, and Save picks a writer from the file extension.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Common;
using System.ComponentModel;

using Geometry;
using Geometry.Forms;

using pointCol = System.Collections.Generic.IList<Geometry.GroundPoint>;
using pointEnum = System.Collections.Generic.IEnumerator<Geometry.GroundPoint>;

namespace Geometry
{
    /// <summary>
    /// PointCloud is an IList of GroundPoints.
    /// IList implements all the methods of RandomAccess collections as an Array. Hence PointCloud has same methods as an Array
    /// In addition to implement an IList PointCloud have to implement an IEnumerable to be foreached.
    /// </summary>
    public class PointCloud : pointCol
    {
        /// <summary>
        /// Backing store that every list operation delegates to; PointList exposes this same
        /// instance, so changes made through it bypass the bounding-box upkeep.
        /// </summary>
        private List<GroundPoint> pointList;
        private bool isReadOnly;

        private BoundingBox boundingBox;

        private string name;
        public string Name { get { return name; } set { name = value; } }

        public BoundingBox BoundingBox
        {
            get
            {
                return boundingBox;
            }
        }

        public List<GroundPoint> PointList
        {
            get
            {
                return pointList;
            }
        }

        public PointCloud()
        {
            pointList = new List<GroundPoint>(0);
        }

        /// <summary>
        /// A null array gives an empty list and the bounding box is not computed; otherwise the box
        /// is built from all the given points.
        /// </summary>
        public PointCloud(GroundPoint[] points)
        {
            if (points != null)
            {
                int N = points.Length;
                pointList = new List<GroundPoint>(N);
                pointList.AddRange(points);

                CalculateBoundingBox();
            }
            else
                pointList = new List<GroundPoint>(0);
        }

        private void CalculateBoundingBox()
        {
            boundingBox = new BoundingBox(pointList.ToArray());
        }

        /// <summary>
        /// Appends the points, then merges the current box with a box of the new points, or uses
        /// the new box alone when the current one is null.
        /// </summary>
        public void AddRange(GroundPoint[] points)
        {
            pointList.AddRange(points);

            if (!boundingBox.isNull)
                boundingBox = new BoundingBox(boundingBox, new BoundingBox(points));
            else
                boundingBox = new BoundingBox(points);
        }

        /// <summary>
        /// Takes the other cloud's cached box rather than recomputing it, so the result is only as
        /// accurate as that box.
        /// </summary>
        public void AddRange(PointCloud points)
        {
            pointList.AddRange(points.pointList);

            if (!boundingBox.isNull)
                boundingBox = new BoundingBox(boundingBox, points.boundingBox);
            else
                boundingBox = points.boundingBox;
        }

        /// <summary>
        /// Remove a set of points by their index
        /// We need to update the bounding box, because deleting points can expland a border
        /// </summary>
        /// <param name="indices"></param>
        public void RemoveAt(int[] indices)
        {
            // Sorted descending so each removal leaves the positions of the indices still to come
            // unchanged; removing index 2 before index 5 would shift the point at 5 down to 4 and
            // delete the wrong one.
            indices = indices.OrderByDescending(i => i).ToArray();
            int nBef = indices.Length;
            bool shrink = false;
            bool mustUpdateBB = false;

            // Above 37.5% of the points, the border tests are skipped and the box is rebuilt; with
            // 100 points, removing 38 triggers a rebuild, while removing 37 tests each point.
            if (nBef > 0.375 * pointList.Count)
                mustUpdateBB = true;

            for (int i = 0; i < nBef; i++)
            {
                // The point is read before it is removed; one removed border point is enough to
                // force a rebuild after the loop.
                if (!mustUpdateBB)
                    if (boundingBox.isOnBorder(this[indices[i]]))
                        shrink = true;

                pointList.RemoveAt(indices[i]);
            }

            if (mustUpdateBB || shrink)
                CalculateBoundingBox();
        }

        public void Save()
        {
            SaveFileDialog fDialog = new SaveFileDialog();
            fDialog.Title = "Save Point Cloud";
            if (fDialog.ShowDialog() == DialogResult.OK)
            {
                this.Save(fDialog.FileName);
            }
        }

        public GroundPoint[] ToArray()
        {
            return pointList.ToArray();
        }

        public void Save(string fName)
        {
            // The extension alone chooses the writer; Unknown or any other value throws
            // FormatException.
            Point3DFileType fType = GeometryCommon.Check3DPointFileType(Path.GetExtension(fName));

            switch (fType)
            {
                case Point3DFileType.Binary:
                    SaveBinary(fName);
                    break;

                case Point3DFileType.Text:
                    // en-US keeps '.' as the decimal separator; each line holds X Y Z rounded to
                    // three decimals followed by the colour values, so an X of 12.34567 is written
                    // as 12.346.
                    NumberFormatInfo ni = CultureInfo.GetCultureInfo("en-US").NumberFormat;
                    StreamWriter sw = new StreamWriter(fName);

                    foreach (GroundPoint g in pointList)
                        sw.WriteLine(string.Format("{0} {1} {2} {3} {4} {5}", g.X.ToString("F3", ni), g.Y.ToString("F3", ni), g.Z.ToString("F3", ni), g.Red, g.Green, g.Blue));

                    sw.Close();
                    break;

                case Point3DFileType.Proprietary:
                    SaveGPD(fName);
                    break;

                case Point3DFileType.Unknown:
                default:
                    throw new FormatException("Unrecognized file format");
            }
        }

        private void SaveBinary(string fName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        private void SaveGPD(string fName)
        {
            GroundPoint.SaveGPD(this, fName);
        }

        public int IndexOf(GroundPoint item)
        {
            return pointList.IndexOf(item);
        }

        public void Insert(int index, GroundPoint item)
        {
            pointList.Insert(index, item);
            // Grows the cached box in place by a one-point box instead of rebuilding it.
            boundingBox.AddBoundingBox(new BoundingBox(item));
        }

        public void RemoveAt(int index)
        {
            bool shrink = false;

            // Only a point on the border can shrink the box, so removing an interior point leaves
            // it untouched.
            if (boundingBox.isOnBorder(this[index]))
                shrink = true;

            pointList.RemoveAt(index);

            if (shrink)
                CalculateBoundingBox();
        }

        public GroundPoint this[int index]
        {
            get
            {
                return pointList[index];
            }
            set
            {
                pointList[index] = value;
                // Rebuilt from every point because the replaced point may have defined an edge of
                // the box.
                CalculateBoundingBox();
            }
        }

        public void Add(GroundPoint item)
        {
            pointList.Add(item);
            boundingBox.AddBoundingBox(new BoundingBox(item));
        }

        public void Clear()
        {
            pointList.Clear();
            // Reset to a freshly constructed box.
            boundingBox = new BoundingBox();
        }

        public bool Contains(GroundPoint item)
        {
            return pointList.Contains(item);
        }

        public void CopyTo(GroundPoint[] array, int arrayIndex)
        {
            pointList.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return pointList.Count; }
        }

        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }
            set { isReadOnly = value; }
        }

        public bool Remove(GroundPoint item)
        {
            bool removed = pointList.Remove(item);
            // The box is rebuilt even when nothing was removed.
            CalculateBoundingBox();
            return removed;

        }

        public pointEnum GetEnumerator()
        {
            return pointList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Cast to the generic interface to reach its enumerator, which is returned through the
            // non-generic interface.
            return ((pointCol)pointList).GetEnumerator();
        }

        public static PointCloud Load()
        {
            // Every Load overload passes the array from GroundPoint.Load to the array constructor,
            // so a null result becomes an empty cloud.
            return new PointCloud(GroundPoint.Load());
        }

        public static PointCloud Load(DataTemplateCollection templates)
        {
            return new PointCloud(GroundPoint.Load(templates));
        }

        public static PointCloud Load(string FileName)
        {
            return new PointCloud(GroundPoint.Load(FileName));
        }

        public static PointCloud Load(DataTemplateCollection templates, ProgressChangedEventHandler ProgressEvent, RunWorkerCompletedEventHandler CompletedEvent)
        {
            return new PointCloud(GroundPoint.Load(templates, ProgressEvent, CompletedEvent));
        }

        public static PointCloud Load(string fname, DataTemplateCollection templates, ProgressChangedEventHandler ProgressEvent, RunWorkerCompletedEventHandler CompletedEvent)
        {
            return new PointCloud(GroundPoint.Load(fname, templates, ProgressEvent, CompletedEvent));
        }
    }
}
