using System.Windows.Forms;

namespace Geometry.Deformation
{
	public interface IDeformGenerator : ITransformation
	{
		/// <summary>
		/// Corregge i parametri originali di trasformazione della superficie
		/// </summary>
		void ChangeParameters();
		TreeNode GetTransformationNode(string rootPrefix);
		DefGeneratorTag GetTransformationTag();
	}

	public interface ITransformation
	{
		Displacement GetDisplacement(Displacement DisplacementGrid);			
	}
}
