namespace Algebra
{
    public struct IntPair
    {
        public int I { get; set; }
        public int J { get; set; }

        public IntPair(int i, int j)
        {
            this.I = i;
            this.J = j;
        }
    }
}
