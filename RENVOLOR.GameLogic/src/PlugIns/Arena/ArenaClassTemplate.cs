/*
 * Settable template data: name, class family, five stats, level (default 300), an item list, and
 * damage and defense percentages (default 100).
 */
namespace RENVOLOR.GameLogic.PlugIns.Arena
{
	using System.Collections.Generic;
	using System.ComponentModel.DataAnnotations;

	public sealed class ArenaClassTemplate
	{
		public string Name { get; set; } = string.Empty;

		public int ClassFamily { get; set; }

		public int Strength { get; set; }
		public int Agility { get; set; }
		public int Vitality { get; set; }
		public int Energy { get; set; }
		public int Leadership { get; set; }
		public int Level { get; set; } = 300;

		public List<ArenaTemplateItem> Items { get; set; } = new List<ArenaTemplateItem>();

		/// <summary>
		/// Range declares 10 to 500 only for data-annotation validators; direct assignment is not
		/// checked.
		/// </summary>
		[Range(10, 500)]
		public int DamagePercent { get; set; } = 100;

		[Range(10, 500)]
		public int DefensePercent { get; set; } = 100;
	}
}
