/*
 * Holds a convolution mask of rank one, two or three, checking at construction that every
 * dimension has an odd length so the mask has a centre element. The constructor records the rank
 * and the per-dimension half sizes. Convolution reads MaskRank, then Mask1D or Mask2D, to decide
 * how to apply the mask. Size is derived from the half sizes rather than stored.
 */
using System;

namespace Algebra
{
    public abstract class ConvolutionMask
    {
        /// <summary>
        /// Il contenuto della maschera monodimensionale, se una esiste
        /// </summary>
        protected double[] mask1D;
        /// <summary>
        /// Il contenuto della maschera bidimensionale, se una esiste
        /// </summary>
        protected double[,] mask2D;
        /// <summary>
        /// Il contenuto della maschera tridimensionale, se una esiste
        /// </summary>
        protected double[,,] mask3D;
        /// <summary>
        /// Che contiene la somma delle righe di mask1D
        /// </summary>
        protected double[] sums1D;
        /// <summary>
        /// Che contiene la somma delle righe di mask2D
        /// </summary>
        protected double[,] sums2D;
        /// <summary>
        /// Che contiene la somma delle righe di mask3D
        /// </summary>
        protected double[,,] sums3D;
        /// <summary>
        /// Rango della maschera
        /// </summary>
        protected ConvolutionMaskRank rank;
        /// <summary>
        /// Dimensioni della "parte centrale" di ogni dimensione della maschera
        /// </summary>
        protected uint[] halfSize;

        /// <summary>
        /// The getters hand out the stored arrays themselves, so edits by a caller change the mask
        /// in place.
        /// </summary>
        public double[] Mask1D { get { return mask1D; } }
        public double[,] Mask2D { get { return mask2D; } }
        public double[,,] Mask3D { get { return mask3D; } }
        /// <summary>
        /// Rebuilds each length as 2·half+1; because the constructors accept only odd lengths this
        /// equals the original length, e.g. 5 → half 2 → 5. A fresh array is returned on each call.
        /// </summary>
        public uint[] Size
        {
            get
            {
                int nDims = halfSize.Length;
                uint[] Out = new uint[nDims];
                for (int i = 0; i < nDims; i++)
                {
                    Out[i] = 2 * halfSize[i] + 1;
                }
                return Out;
            }
        }
        public ConvolutionMaskRank MaskRank { get { return rank; } }
        /// <summary>
        /// Unlike Size, this returns the internal array, so writes through it alter the mask's
        /// recorded half sizes.
        /// </summary>
        public uint[] HalfSize
        {
            get
            {
                return halfSize;
            }
        }

        /// <summary>
        /// Create a mask and set up checks for a valid mask
        /// </summary>
        public ConvolutionMask(double[] Mask1D)
        {
            // An odd length guarantees a single centre tap; lengths 0, 2 or 4 throw. A null array
            // throws when Length is read, before this check.
            if (Mask1D.Length % 2 != 1)
            {
                throw new Exception("Convolution mask has even elements");
            }
            rank = ConvolutionMaskRank.Mask1D;
            // Integer division gives the number of taps on each side of the centre, e.g. 7 → 3.
            halfSize = new uint[] { (uint)Mask1D.Length / 2 };
            this.mask1D = Mask1D;
            setSumElem();
        }

        public ConvolutionMask(double[,] Mask2D)
        {
            // Both dimensions must be odd independently, so 3×5 is accepted while 3×4 throws.
            if (Mask2D.GetLength(0) % 2 != 1 || Mask2D.GetLength(1) % 2
                != 1)
            {
                throw new Exception("Convolution mask has even elements");
            }
            rank = ConvolutionMaskRank.Mask2D;
            halfSize = new uint[] { (uint)Mask2D.GetLength(0) / 2, (uint)Mask2D.GetLength(1) / 2 };
            this.mask2D = Mask2D;
            setSumElem();
        }

        public ConvolutionMask(double[,,] Mask3D)
        {
            if (Mask3D.GetLength(0) % 2 != 1 || Mask3D.GetLength(1) % 2
                != 1 || Mask3D.GetLength(2) % 2 != 1)
            {
                throw new Exception("Convolution mask has even elements");
            }
            rank = ConvolutionMaskRank.Mask3D;
            halfSize = new uint[] { (uint)Mask3D.GetLength(0) / 2, (uint)Mask3D.GetLength(1) / 2, (uint)Mask3D.GetLength(2) / 2 };
            this.mask3D = Mask3D;
            setSumElem();
        }

        protected void setSumElem()
        {
        }
    }
}
