		using System;

namespace Geometry
{
	public struct Versor3D
	{
		//define a struct
		private double[] component;//the vector component

		#region initialisation
		public Versor3D(PointFloat3D v)
			: this(v.X, v.Y, v.Z)
		{
		}

		public Versor3D(double[] Components)
		{
			//transform the versor defined from the components into a versor if is not already a versor in order to be able to use the methods in the class properly
			
			if (Components.Length != 3)
				throw new Exception("Wrong Versor Length!");

			double Norm = System.Math.Sqrt(Components[0] * Components[0] + Components[1] * Components[1] + Components[2] * Components[2]);
			if (Norm == 0) Norm = 1;//a null vector stays null

			this.component = new double[3] { Components[0] / Norm
										   , Components[1] / Norm
										   , Components[2] / Norm };

		}

		public Versor3D(double v1, double v2, double v3)
		{
			//transform from a 'not versor' vector to a versor one
			double Norm = System.Math.Sqrt(v1 * v1 + v2 * v2 + v3 * v3);
			if (Norm == 0) Norm = 1;//a null vector stays null

			component = new double[3]{ v1 / Norm,
									   v2 / Norm,
									   v3 / Norm};
		}
		#endregion initialisation

        #region Methods
        public double this[int i]
        {
            get
            {
                return component[i];
            }
            set
            {
                component[i] = value;
            }
        }

        public bool isNull
        {
            get
            {
                if (Norm == 0)
                    return true;
                else
                    return false;
            }
        }

        private double Norm
        {
            get
            {
                return Math.Sqrt(component[0] * component[0] + component[1] * component[1] + component[2] * component[2]);
            }
        }
        #endregion Methods

		public GroundPoint GetIdealPoint()
		{
			//converts into tighter ground point format
			return new GroundPoint( 	this.component[0]
									   ,this.component[1]
									   ,this.component[2]
									   ,0);
		}
		
		public double Dip()
		{
			//returns Dip in degrees and in a RighrHanded Sense
			return System.Math.Acos(System.Math.Abs(component[2])) * 180 / Math.PI;
		}

        public double Dip(Common.AngleUnit angleUnit)
        {
			switch (angleUnit)
			{
				case Common.AngleUnit.Degrees:
					return Dip();
				case Common.AngleUnit.Gradians:
					return Dip() * 20 / 18;
				case Common.AngleUnit.Radians:
					return Dip() *Math.PI /180;
				default:
					throw new Exception("Unknown Angle Unit");
			}
        }
    

        public double Dip(SdrVersus versus)
		{
			//returns Dip in a version regarding the sense horizontal axis (x) exibit right hand or left handed property
			if (versus == SdrVersus.LeftHanded)
			{
				component[1] = -component[1];
				double retVal = Dip();
				component[1] = -component[1];
				return retVal;
			}
			else
			{
				return Dip();
			}
		}

        public double Dip(Common.AngleUnit angleUnit, SdrVersus versus)
        {
            if (versus == SdrVersus.LeftHanded)
            {
                component[1] = -component[1];
                double retVal = Dip(angleUnit);
                component[1] = -component[1];
                return retVal;
            }
            else
            {
                return Dip(angleUnit);
            }
        }

        public double DipDirection()
		{
			//returns DipDiretion in degrees being 0-360
			double dipDirection;
			if (component[2] > 0)
			{
				dipDirection = System.Math.Acos(component[0] / Math.Sqrt(component[0] * component[0] + component[1] * component[1]));//the angle of the horizontal projection in a right handed sys
				if (component[1] < 0)
					dipDirection = 2 * Math.PI - dipDirection;
			}
			else
			{
				dipDirection = System.Math.Acos(-component[0] / Math.Sqrt(component[0] * component[0] + component[1] * component[1]));//the inverse of any component must be take for the angle for the opposite projected vector measured
				if (component[1] > 0)
					dipDirection = 2 * Math.PI - dipDirection;
			}

			return dipDirection * 180 / Math.PI;
		}

        public double DipDirection(Common.AngleUnit angleUnit)
        {
			switch (angleUnit)
			{
				case Common.AngleUnit.Degrees:
					return DipDirection();
				case Common.AngleUnit.Gradians:
					return DipDirection() * 20 / 18;
				case Common.AngleUnit.Radians:
					return DipDirection() * Math.PI / 180;
				default:
					throw new Exception("Unknown Angle Unit");
			}
		}
        public double DipDirection(SdrVersus versus )
		{
			if (versus == SdrVersus.LeftHanded)
			{
				component[1] = -component[1];
				double retVal = DipDirection();
				component[1] = -component[1];
				return retVal;
			}
			else
			{
				return DipDirection();
			}
		}

        public double DipDirection(Common.AngleUnit angleUnit , SdrVersus versus)
        {
            if (versus == SdrVersus.LeftHanded)
            {
                component[1] = -component[1];
                double retVal = DipDirection(angleUnit);
                component[1] = -component[1];
                return retVal;
            }
            else
            {
                return DipDirection(angleUnit);
            }
        }

        public void Invert()
		{
			component[0] = -component[0];
			component[1] = -component[1];
			component[2] = -component[2];
		}

		public double[] ToArray()
		{
			return (double[])component.Clone();
		}
        #region static_methods
        public static Versor3D AverageVersor(params Versor3D[] versors)
		{

			double averageX = 0;
			double averageY = 0;
			double averageZ = 0;
			for (int i = 0; i < versors.Length; i++)
			{
				averageX += versors[i].component[0];
				averageY += versors[i].component[1];
				averageZ += versors[i].component[2];
			}

			return new Versor3D(averageX, averageY, averageZ);
		}

		public static Versor3D Rotate(Versor3D v, Rotation3D rot)
		{
			return rot * v;
		}
		#endregion static_methods
		#region operators
		public static implicit operator double[](Versor3D v)
		{
			return new double[3] { v.component[0], v.component[1], v.component[2] };
		}
		
		public static double[] operator *(Versor3D lhs, double rhs)
		{
			return new double[3] { lhs[0] * rhs, lhs[1] * rhs, lhs[2] * rhs };
		}

		public static double[] operator *(double lhs, Versor3D rhs)
		{
			return new double[3] { rhs[0] * lhs, rhs[1] * lhs, rhs[2] * lhs };
		}
		#endregion operators
	}
}
