/*
 * Tag that a deformation generator hands out (GetTransformationTag), e.g. for a TreeNode's Tag, so
 * the generator can be found again from the node that shows it.
 */
namespace Geometry.Deformation
{
    public class DefGeneratorTag
    {
        readonly IDeformGenerator generator;

        public DefGeneratorTag(IDeformGenerator generator)
        {
            this.generator = generator;
        }

        public IDeformGenerator Generator
        {
            get { return generator; }
        }
    }
}
