/*
 * A string converter that offers three fill style names as standard values, built once in the
 * static constructor and returned for every context.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace CyveDex.Controls
{
	internal class FillStylesConverter : StringConverter
	{
		static StandardValuesCollection defaultRelations;

		public override bool	GetStandardValuesSupported(ITypeDescriptorContext context)
			{
				// Returning true makes designers such as a property grid show the standard values
				// as a drop-down.
				return true;
			}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				return defaultRelations;
			}

		/// <summary>
		/// Runs once, before the first use of the type, so every instance shares one collection.
		/// </summary>
		static FillStylesConverter()
		{
			string []names = {"Solid Fill", "Segmented Fill", "Permanent Fill"};
			defaultRelations = new StandardValuesCollection(names);
		}

	}
}
