using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Geometry
{
	
	/// <summary>
	/// Define an image point collection
	/// </summary>
	public class ImPointList : IList<ImPoint>, ICollection<ImPoint>, IEnumerable<ImPoint>
	{
		/// <summary>
		/// .Net ArrayList as contained
		/// </summary>
		private ArrayList pointList;
		private bool isReadOnly;
		private BoundingSquare boundingSquare;
		
		
		#region properties
		/// <summary>
		/// Returns the bounding square of this point list.
		/// </summary>
		public BoundingSquare BoundingSquare
		{
			get { return boundingSquare; }
		}
		/// <summary>
		/// Point list property.
		/// </summary>
		public ArrayList PointList
		{
			get{ return pointList; }
		}
		#endregion

		#region constructor
		/// <summary>
		/// Class empty constructor
		/// </summary>
		public ImPointList()
		{
			//Allocate the collection object
			pointList = new ArrayList(0);
		}
		
		/// <summary>
		/// Class constructor with an ImPoint array as argument
		/// </summary>
		/// <param name="points">Array of add to the collection.</param>
		public ImPointList(ImPoint[] points)
		{
			if(points != null)
			{
				//Allocate the point collection object
				pointList = new ArrayList(points.Length);
				//Add to the list the input points
				pointList.AddRange(points);
				//Calculate the bounding square
				CalculateBoundingSquare();
			}
			else
			{
				pointList = new ArrayList(0);
			}
		}
		#endregion

		private void CalculateBoundingSquare()
		{
			double minX = double.MaxValue, minY = double.MaxValue;
			double maxX = double.MinValue, maxY = double.MinValue;
			
			foreach(ImPoint pt in pointList)
			{
				if(minX > pt.X) minX = pt.X;
				if(minY > pt.Y) minY = pt.Y;
				if(maxX < pt.X) maxX = pt.X;
				if(maxY < pt.Y) maxY = pt.Y;
			}

			boundingSquare = new BoundingSquare(new PointD2D(minX, minY), maxX - minX, maxY - minY);
		}

		/// <summary>
		/// Adds an array of image points to the end of the collection
		/// </summary>
		/// <param name="points">The points to add.</param>
		public void AddRange(ImPoint[] points)
		{
			//Add the points to the list.
			pointList.AddRange(points);
			//Recalculate the bounding square.
			if (!boundingSquare.isNull)
				boundingSquare = new BoundingSquare(boundingSquare, new BoundingSquare(ImPoint.ArrayToPointD2D(points)));
			else
				boundingSquare = new BoundingSquare(ImPoint.ArrayToPointD2D(points));
		}

		/// <summary>
		/// Adds all the points of another point list to the end of this collection.
		/// </summary>
		/// <param name="points">The point list to add.</param>
		public void AddRange(ImPointList points)
		{
			pointList.AddRange(points.pointList);
			if (!boundingSquare.isNull)
				boundingSquare = new BoundingSquare(boundingSquare, points.boundingSquare);
			else
				boundingSquare = points.boundingSquare;
		}

		/// <summary>
		/// Removes the element at the specified positions of the collection
		/// </summary>
		/// <param name="indices">Array of indices for element deleting</param>
		public void RemoveAt(int[] indices)
		{
			int lngth = indices.Length;
			
			bool emptySpace = false;
			bool recalculate = false;
			// Highest index first, so that each removal leaves the lower indices in place.
			indices = indices.OrderByDescending(k => k).ToArray();

			if(lngth > 0.375 * pointList.Count || boundingSquare.isNull)
				recalculate = true;

			for(int i = 0; i < lngth; i++)
			{
				if(!recalculate)
					if(boundingSquare.isOnBorder((PointD2D)this[indices[i]]))
						emptySpace = true;

				pointList.RemoveAt(indices[i]);
			}
			if(recalculate | emptySpace)
				CalculateBoundingSquare();
		}

		/// <summary>
		/// Removes a range of elements from the collection.
		/// </summary>
		/// <param name="index">Index of the first element to remove</param>
		/// <param name="count">Number of elements to remove</param>
		public void RemoveRange(int index, int count)
		{
			pointList.RemoveRange(index, count);
			CalculateBoundingSquare();
		}

		/// <summary>
		/// Saves a list file of Image point elements
		/// </summary>
		public void Save()
		{
			SaveFileDialog saveDlg = new SaveFileDialog();
			saveDlg.Title = "Save Image Point List";
			DialogResult dlgResult = saveDlg.ShowDialog();
			if(dlgResult == DialogResult.OK)
			{
				//Save the points
				Save(saveDlg.FileName);
			}
		}

		/// <summary>
		/// Converts the Image point list into a new array.
		/// </summary>
		/// <returns>Image point array</returns>
		public ImPoint[] ToArray()
		{
			return pointList.ToArray(typeof(ImPoint)) as ImPoint[];
		}

		/// <summary>
		/// Saves  a list file of Image point elements into a file, deducting the file format
		/// from its extension.
		/// </summary>
		/// <param name="fName">File path of saving</param>
		/// <exception cref="FormatException">If the class is not able to infer the kind of file, 
		/// when the file type is unknown or not supported.</exception>
		public void Save(string fName)
		{
			//First define the point file type to be saved into
			Point2DFileType fType = GeometryCommon.Check2DPointFileType(System.IO.Path.GetExtension(fName));
			//Now choose if the saving function is responsible for file type
			switch (fType)
			{
				case Point2DFileType.Binary:
					SaveBinary(fName);
					throw new FormatException("Unrecognized file format");
				case Point2DFileType.Text:
					System.IO.StreamWriter writer = new System.IO.StreamWriter(fName);
					foreach (ImPoint curPt in pointList)
						writer.WriteLine(curPt.ToString());
					writer.Close();
					break;
				case Point2DFileType.Proprietary:
					SaveIPD(fName);
					break;
				case Point2DFileType.Unknown:
				default:
					throw new FormatException("Unrecognized file format");
			}
		}

		private void SaveBinary(string fName)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		private void SaveIPD(string fName)
		{
			ImPoint.SaveIPD(this, fName);
		}

		#region IList<ImPoint> Members


		public int IndexOf(ImPoint item)
		{
			return pointList.IndexOf(item);
		}

		public void Insert(int index, ImPoint item)
		{
			pointList.Insert(index, item);
			boundingSquare = boundingSquare.isNull ? new BoundingSquare((PointD2D)item) : new BoundingSquare(boundingSquare, new BoundingSquare((PointD2D)item));
		}

		/// <summary>
		/// Remove a point from the image point list.
		/// </summary>
		/// <param name="index">Index of the point to remove</param>
		public void RemoveAt(int index)
		{
			bool recalculate = false;
			if (boundingSquare.isNull || boundingSquare.isOnBorder((PointD2D)this[index]))
				recalculate = true;
			pointList.RemoveAt(index);
			if (recalculate)
				CalculateBoundingSquare();
		}

		public ImPoint this[int index]
		{
			get { return pointList[index] as ImPoint; }
			set { pointList[index] = value; CalculateBoundingSquare(); }
		}
		#endregion

		#region ICollection<ImPoint> Members

		public void Add(ImPoint item)
		{
			pointList.Add(item);
			boundingSquare = boundingSquare.isNull ? new BoundingSquare((PointD2D)item.Point) : new BoundingSquare(BoundingSquare, new BoundingSquare((PointD2D)item.Point));
		}

		public void Clear()
		{
			pointList.Clear();
			boundingSquare = new BoundingSquare();
		}

		public bool Contains(ImPoint item)
		{
			return pointList.Contains(item);
		}

		public void CopyTo(ImPoint[] array, int arrayIndex)
		{
			pointList.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get { return pointList.Count; }
		}

		public bool IsReadOnly
		{
			get { return isReadOnly; }
			set { isReadOnly = value; }
		}

		public bool Remove(ImPoint item)
		{
			bool found = pointList.Contains(item);
			pointList.Remove(item);
			CalculateBoundingSquare();
			return found;
		}

		#endregion

		#region IEnumerable<ImPoint> Members

		public IEnumerator<ImPoint> GetEnumerator()
		{
			foreach (ImPoint pt in pointList)
				yield return pt;
		}


		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
