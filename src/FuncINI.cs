/*
 * Writes the program's settings into a single Default section of an INI file with the ini-parser
 * library, replacing the file's contents on each call. Create_INI builds a starting file from the
 * values it receives, with Visual_enable always 0. Save_INI records the current state, including
 * whether the game-field preview is shown. Booleans are stored as 0 or 1 through Convert.ToInt32,
 * and all other values as decimal strings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace Vernost
{
    internal class FuncINI
    {
        /// <summary>
        /// Fon_mode arrives here already as an integer, whereas Save_INI takes it as a flag.
        /// </summary>
        public static void Create_INI
            (string PathToINI,
             int LeftPos,
             int TopPos,
             Rectangle FieldCoord,
             int CountGame,
             int Combo,
             int Fon_mode,
             int Visual_percent,
             int Visual_coordX,
             int Visual_coordY,
             int Visual_opacity,
             bool PKoff,
             bool CheckBoxTopMostChecked)
        {

            // Keys are added to an explicit section object, which is attached to the data
            // afterwards.
            var iniData = new IniParser.Model.IniData();
            IniParser.Model.SectionData section = new IniParser.Model.SectionData("Default");
            section.Keys.AddKey("Left", LeftPos.ToString());
            section.Keys.AddKey("Top", TopPos.ToString());
            section.Keys.AddKey("StartX", FieldCoord.X.ToString());
            section.Keys.AddKey("StartY", FieldCoord.Y.ToString());
            // EndX and EndY hold the far corner of FieldCoord, as Save_INI writes them.
            section.Keys.AddKey("EndX", FieldCoord.Right.ToString());
            section.Keys.AddKey("EndY", FieldCoord.Bottom.ToString());
            section.Keys.AddKey("CountGame", CountGame.ToString());
            section.Keys.AddKey("Combo", Combo.ToString());
            section.Keys.AddKey("Fon_mode", Fon_mode.ToString());
            section.Keys.AddKey("Visual_enable", "0");
            section.Keys.AddKey("Visual_percent", Visual_percent.ToString());
            section.Keys.AddKey("Visual_coordX", Visual_coordX.ToString());
            section.Keys.AddKey("Visual_coordY", Visual_coordY.ToString());
            section.Keys.AddKey("Visual_opacity", Visual_opacity.ToString());
            // True is written as 1 and false as 0.
            section.Keys.AddKey("PKoff", Convert.ToInt32(PKoff).ToString());
            section.Keys.AddKey("TopMost", Convert.ToInt32(CheckBoxTopMostChecked).ToString());
            iniData.Sections.Add(section);

            var parser = new IniParser.FileIniDataParser();
            // WriteFile creates the file or overwrites it entirely, so keys not set here are not
            // kept.
            parser.WriteFile(PathToINI, iniData);
        }
        public static void Save_INI
            (string PathToINI,
             int LeftPos,
             int TopPos,
             Rectangle FieldCoordINI,
             int CountGame,
             int Combo,
             bool Fon_mode,
             int Visual_percent,
             int Visual_coordX,
             int Visual_coordY,
             int Visual_opacity,
             bool PKoff,
             bool CheckShowGameFieldChecked,
             bool CheckBoxTopMostChecked)
        {
            var iniData = new IniParser.Model.IniData();
            // The indexer creates the Default section and each key on first assignment, so no
            // explicit section object is needed.
            iniData["Default"]["Left"] = LeftPos.ToString();
            iniData["Default"]["Top"] = TopPos.ToString();
            iniData["Default"]["StartX"] = FieldCoordINI.X.ToString();
            iniData["Default"]["StartY"] = FieldCoordINI.Y.ToString();
            // EndX and EndY hold the far corner: an X of 100 with a Width of 300 gives an EndX of
            // 400.
            iniData["Default"]["EndX"] = (FieldCoordINI.X + FieldCoordINI.Width).ToString();
            iniData["Default"]["EndY"] = (FieldCoordINI.Y + FieldCoordINI.Height).ToString();
            iniData["Default"]["Fon_mode"] = Convert.ToInt32(Fon_mode).ToString();
            iniData["Default"]["Visual_enable"] = Convert.ToInt32(CheckShowGameFieldChecked).ToString();
            iniData["Default"]["Visual_percent"] = Visual_percent.ToString();
            iniData["Default"]["Visual_coordX"] = Visual_coordX.ToString();
            iniData["Default"]["Visual_coordY"] = Visual_coordY.ToString();
            iniData["Default"]["Visual_opacity"] = Visual_opacity.ToString();
            iniData["Default"]["TopMost"] = Visual_opacity.ToString();
            iniData["Default"]["PKoff"] = Convert.ToInt32(PKoff).ToString();
            iniData["Default"]["CountGame"] = CountGame.ToString();
            iniData["Default"]["Combo"] = Combo.ToString();
            // Assigning an existing key replaces its value, so TopMost ends up holding the
            // checkbox state.
            iniData["Default"]["TopMost"] = Convert.ToInt32(CheckBoxTopMostChecked).ToString();
            var parser = new IniParser.FileIniDataParser();
            parser.WriteFile(PathToINI, iniData);
        }
    }
}
