namespace Geometry
{
    /// <summary>
    /// Tipo di file di runtime dei codici TDA, FdA dei punti
    /// </summary>
    public enum Point2DFileType
    { 
        /// <summary>
        /// Tipo binario
        /// </summary>
        Binary, 
        /// <summary>
        /// Tipo testo
        /// </summary>
        Text, 
        /// <summary>
        /// File proprietario
        /// </summary>
        Proprietary, 
        /// <summary>
        /// sconosciuto
        /// </summary>
        Unknown 
    }
    /// <summary>
    /// Tipo di file di runtime dei codici TDA, FdA dei punti
    /// </summary>
    public enum Point3DFileType
    {
        /// <summary>
        /// Tipo binario
        /// </summary>
        Binary,
        /// <summary>
        /// Tipo testo
        /// </summary>
        Text,
        /// <summary>
        /// File proprietario
        /// </summary>
        Proprietary,
        /// <summary>
        /// sconosciuto
        /// </summary>
        Unknown
    }
	public enum TransfType { Unknown, Translation, Rotation, RotoTransl, Scale, Conformal = 7, Similarity = Conformal, Affine = 8, Homography = 16, Projective = Homography }

	public enum XYtransform { Linear, Homography, Full }

	/// <summary>
	/// Enumerazione degli algoritmi di soluzione delle trilaterazioni.
	/// 
	/// - SVD: Soluzioni di Helmert e Hotine.
	/// La soluzione Helmert era basata su un approccio Gauss-Newton in cui le variabili sono le coordinate dei punti incogniti (quelli con distanza)
	/// più i parametri di orientamento (sistemi cambiamento coordinate puro rotazione).
	/// L'algoritmo utilizzato per la soluzione del sistema lineare formato dalle laterazioni è basato sulla
	/// decomposizione ai valori singolari delle matrici di disegno.
	/// La soluzione Hotine, o dei simulacri, è molto simile, salvo il fatto che viene usata una parametrizzazione alternativa,
	/// comprendendo le coordinate del baricentro e gli elementi di una rotazione piana riferita al baricentro stesso
	/// dei punti incogniti. I parametri di orientamento, in questo caso sono quelli tra baricentro e one dei punti di base del sistema
	/// beacons (1) e la rotazione piana (un angolo) riferista a tutti gli altri punti di base.
	/// 
	/// - SVDKrauss: L'algoritmo proposto è derivato dalla formulazione in Kraus della resezione.
	/// Si esclude la possibilita' di avere punti con altezze incognite, in quanto il caso e' di rarissimo
	/// interesse. Variabili: incognite di orientamento e coordinate planimetriche di uno dei punti con distanza messa in equazione
	/// metodo di Block
	/// </summary>
	public enum ResectionAlgorithm { SVD, SVDKrauss }

	public enum QuadTreeSelectCriteria { SmallestDistance, Interpolated, First = 100, Last = 101 }

	public enum ImageSpace { Pixel, Frame, PixelUnit_FrameOrientation, FrameUnit_PixelOrientation }

    public enum SdrVersus
    {
        RightHanded,
        LeftHanded
    }
}
