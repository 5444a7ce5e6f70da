/*
 * Builds a UnitDefinition XML element with one child per given unit enum value.
 */
using Common;
using System;

namespace Common
{
    public static class UnitOfMeasure
    {
        /// <summary>
        /// Create an XML unit definition element that can be appended to a document
        /// </summary>
        /// <param name="doc">The document the element will be appended to</param>
        /// <param name="units">Length and/or Angle units to include in the definition</param>
        /// <returns>The "UnitDefinition" element</returns>
        public static System.Xml.XmlElement CreateXmlUnitDefinition(System.Xml.XmlDocument doc, params Enum[] units)
        {
            // The element is created by doc, but nothing here attaches it to the document tree.
            var unitDef = doc.CreateElement("UnitDefinition");

            foreach (var val in units)
            {
                System.Xml.XmlElement newNode = null;

                // Matches on the enum type's simple name only, so the namespace is not checked.
                // Children keep the order of the units argument, and each holds the value's
                // ToString text, for example a Length element with the enum member's name.
                switch (val.GetType().Name)
                {
                    case "LengthUnit":
                        newNode = doc.CreateElement("Length");
                        newNode.AppendChild(doc.CreateTextNode(val.ToString()));
                        break;
                    case "AngleUnit":
                        newNode = doc.CreateElement("Angle");
                        newNode.AppendChild(doc.CreateTextNode(val.ToString()));
                        break;
                }

                unitDef.AppendChild(newNode);
            }

            return unitDef;
        }
    }
}
