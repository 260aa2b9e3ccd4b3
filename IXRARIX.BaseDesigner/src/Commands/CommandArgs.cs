/*
 * Holds the data that describes one designer command: a numeric ID, a display name, a category, a
 * 16x16 icon, a keyboard shortcut with its modifier, and a free-form string parameter and object.
 * Each overloaded constructor fills a different subset of these public fields. Fields a
 * constructor does not receive keep their default values: null for references, and the default
 * value for the enum-typed fields.
 */
using System.Drawing;

namespace IXRARIX.BaseDesigner.Commands
{
	public class CommandArgs
	{
		#region Public Data

		public int ID;
		public string Name;
		public CommandCategory Category;
		public Image Image16x16;
		public string ShortCut;
		public Shortcut.KeyboardModifiers ShortCutModifier;

		public string OptionalParameter;
		public object OptionalObject;

		#endregion

		#region Constructors

		public CommandArgs(int id, string name)
		{
			ID = id;
			Name = name;
		}

		/// <summary>
		/// Only this overload falls back to the parameter when the name is null or empty. For
		/// example, (5, "", "Zoom") gives Name "Zoom", while the other overloads keep an empty name
		/// as it is.
		/// </summary>
		public CommandArgs(int id, string name, string param)
		{
			ID = id;
			Name = name;
			OptionalParameter = param;

			if (string.IsNullOrEmpty(name))
			{
				Name = this.OptionalParameter;
			}
		}

		public CommandArgs(int id, string name, string param, object obj)
		{
			ID = id;
			Name = name;
			OptionalParameter = param;
			OptionalObject = obj;
		}

		public CommandArgs(int id, CommandCategory cat, string name, Image image, object obj)
		{
			ID = id;
			Name = name;
			Category = cat;
			Image16x16 = image;
			OptionalObject = obj;
		}

		public CommandArgs(int id, CommandCategory cat, string name)
		{
			ID = id;
			Name = name;
			Category = cat;
		}

		public CommandArgs(int id, CommandCategory cat, string name, Image image)
		{
			ID = id;
			Name = name;
			Category = cat;
			Image16x16 = image;
		}

		public CommandArgs(int id, CommandCategory cat, string name, Image image, string shortcut, Shortcut.KeyboardModifiers modifier)
		{
			ID = id;
			Name = name;
			Category = cat;
			Image16x16 = image;
			ShortCut = shortcut;
			ShortCutModifier = modifier;
		}

		public CommandArgs(int id, CommandCategory cat, string name, Image image, string param)
		{
			ID = id;
			Name = name;
			Category = cat;
			Image16x16 = image;
			OptionalParameter = param;
		}
		#endregion
	}
}
