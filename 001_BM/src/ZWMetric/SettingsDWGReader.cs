/*
 * Builds one Settings object from extended data attached to the "Przedmiar" dictionary of the
 * current drawing. The constructor first maps the positional "P_Ustawienia" list onto individual
 * keys. It then parses the "ZWMetric_Settings" list as INI lines, and if that list is present it
 * replaces the whole object. Update merges externally supplied settings into whatever was read.
 * Get returns the result, which stays null if neither record exists and Update was never called.
 */
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;
using ZWLibrary;

namespace ZWMetric
{
	internal class SettingsDWGReader
	{
		private Settings _setts;

		internal SettingsDWGReader()
		{
			// Order matters: the second read replaces _setts entirely, so positional values
			// survive only when no INI record is stored.
			initFromPrzedmiar();
			initFromZWMetric2020();
		}

		private void initFromZWMetric2020()
		{
			List<string> lines = new List<string>();
			read("ZWMetric_Settings", ref lines);
			// An empty list means the dictionary or record is missing or reading failed, so the
			// earlier settings are kept.
			if (lines.Count == 0) return;

			INI_Factory factory = new INI_Factory();
			factory.Load(lines);
			_setts = new Settings(factory.Get());
		}

		/// <summary>
		/// Appends each typed value's string form to the list. It returns early, leaving the list
		/// unchanged, when the dictionary id is invalid or the record is absent. Exceptions are
		/// printed and swallowed, so a partly filled list can remain.
		/// </summary>
		private void read(string dictname, ref List<string> settingsAsTextArray)
		{
			try
			{
				UI_Dictionary dictionary = new UI_Dictionary("Przedmiar");
				ObjectId id = dictionary.ID;
				if (!id.IsValid) return;

				ResultBuffer buffer = XData.Get(id, dictname);
				if (buffer == null) return;

				foreach (TypedValue value in buffer)
				{
					settingsAsTextArray.Add(value.Value.ToString());
				}
			}
			catch (System.Exception e)
			{
				ZWPrinter.Print(e);
			}
		}

		private void initFromPrzedmiar()
		{
			List<string> values = new List<string>();
			read("P_Ustawienia", ref values);
			if (values.Count == 0) return;

			if (_setts == null) _setts = new Settings();

			// Entries are positional and indexes 0 and 5 are not used. For example, five values
			// set the description size, hatch pattern, hatch scale and units, and nothing from
			// index 6 onward.
			if (values.Count > 1)
			{
				_setts.Set("ArealDescription", "Size", values[1]);
				_setts.Set("LinearDescription", "Size", values[1]);
				_setts.Set("CountDescription", "Size", values[1]);
			}
			if (values.Count > 2)
			{
				_setts.Set("Hatch", "Pattern", values[2]);
			}
			if (values.Count > 3)
			{
				_setts.Set("Hatch", "Scale", values[3]);
			}
			if (values.Count > 4)
			{
				_setts.Set("Drawing", "Units", values[4]);
			}
			if (values.Count > 6)
			{
				_setts.Set("ArealDescription", "Template", values[6]);
				_setts.Set("LinearDescription", "Template", values[6]);
				_setts.Set("CountDescription", "Template", values[6]);
			}
			if (values.Count > 7)
			{
				_setts.Set("ArealDescription", "AutoNrAttrName", values[7]);
				_setts.Set("LinearDescription", "AutoNrAttrName", values[7]);
				_setts.Set("CountDescription", "AutoNrAttrName", values[7]);
			}
			if (values.Count > 8)
			{
				_setts.Set("ArealDescription", "DescAttrName", values[8]);
				_setts.Set("LinearDescription", "DescAttrName", values[8]);
				_setts.Set("CountDescription", "DescAttrName", values[8]);
			}
			// Length attributes apply only to areal and linear descriptions, and the area ones at
			// 11 and 12 only to areal.
			if (values.Count > 9)
			{
				_setts.Set("ArealDescription", "LenAttrName", values[9]);
				_setts.Set("LinearDescription", "LenAttrName", values[9]);
			}
			if (values.Count > 10)
			{
				_setts.Set("ArealDescription", "LenAttrUnit", values[10]);
				_setts.Set("LinearDescription", "LenAttrUnit", values[10]);
			}
			if (values.Count > 11)
			{
				_setts.Set("ArealDescription", "AreaAttrName", values[11]);
			}
			if (values.Count > 12)
			{
				_setts.Set("ArealDescription", "AreaAttrUnit", values[12]);
			}
			if (values.Count > 13)
			{
				_setts.Set("ArealDescription", "LocalAttr", values[13]);
				_setts.Set("LinearDescription", "LocalAttr", values[13]);
				_setts.Set("CountDescription", "LocalAttr", values[13]);
			}
			if (values.Count > 14)
			{
				_setts.Set("ArealDescription", "ExpressionAttr", values[14]);
				_setts.Set("LinearDescription", "ExpressionAttr", values[14]);
				_setts.Set("CountDescription", "ExpressionAttr", values[14]);
			}
			if (values.Count > 15)
			{
				_setts.Set("ArealDescription", "IDAttr", values[15]);
				_setts.Set("LinearDescription", "IDAttr", values[15]);
				_setts.Set("CountDescription", "IDAttr", values[15]);
			}
			if (values.Count > 16)
			{
				_setts.Set("BackGround", "Type", values[16]);
			}
		}

		internal void Update(Settings sets)
		{
			// When nothing was read, the passed object itself becomes the stored settings and is
			// then updated with itself.
			if (_setts == null) _setts = sets;
			_setts.Update(sets);
		}

		internal Settings Get()
		{
			return _setts;
		}
	}
}
