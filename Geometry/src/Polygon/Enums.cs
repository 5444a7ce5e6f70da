using System;

namespace Geometry.Polygon
{
	[Flags]
	internal enum Protects
	{
		///<summary>
		///Nessuna protezione
		///</summary>
		ipNone = 0,
		///<summary>
		/// Lato sinistro protetto
		///</summary>
		ipLeft = 1,
		///<summary>
		/// Lato destro protetto
		///</summary>
		ipRight = 2,
		///<summary>
		///Entrambi i lati protetti
		///</summary>
		ipBoth = 1 | 2
	}

	[Flags]
	internal enum EdgeSide {esLeft = 1, esRight = 2};

	/// <summary>
	/// Tipologia dei poligoni: output dalle operazioni di clip o subject per l'input
	/// </summary>
	public enum PolyType {ptSubject, ptClip}

	internal enum Direction{dRightToLeft, dLeftToRight};

	/// <summary>
	/// Tipo di ridondanza oppure di unione dei pezzi del paesaggio generato dalle operazioni di clip e offset
	/// </summary>
	public enum PolyFillType {pftEvenOdd = 0, pftNonZero = 1, pftPositive = 2, pftNegative = 3}

	/// <summary>
	/// Dimensione dell'offset
	/// </summary>
	public enum JoinType {jtSquare, jtRound, jtMiter}
	/// <summary>
	/// Tagli di chiusura delle linee aperte
	/// </summary>
	public enum EndType {etClosed, etButt, etSquare, etRound}

	/// <summary>
	/// Tipologia dei tagli o integrazione o sottrazione o and (comune parte) o xor (parti disgiunte strette)
	/// </summary>
	public enum ClipType {ctIntersection, ctUnion, ctDifference, ctXor}
}
