/*
 * Keeps two static lookup tables keyed by AnalyticalObjectType: one holds a material name and the
 * other a Revit Color paired with an integer transparency. Init(path) fills only the color table,
 * from key=value lines in a text file, and uses a fixed fallback color for any recognised key
 * whose value does not parse. The private Init() rebuilds both tables with built-in defaults and
 * then re-applies whatever colors were already loaded, so colors from the file take precedence
 * over defaults. GetMaterialName and GetMaterialColor call Init() lazily when the name table is
 * empty or a color is missing. Calling Init(path) first is optional; without it, the getters
 * return defaults only.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.IO;

namespace Alviria.Revit.Analysis
{
    /// <summary>
    /// Maps analytical object types to material names and colors for analysis purposes.
    /// </summary>
    public class AnalyticalMaterialsInfoMap
    {
        /// <summary>
        /// Initializes the material mappings from a configuration file.
        /// </summary>
        public static void Init(string configFilepath)
        {
            // When the file does not exist, this falls back to Init(); because Init() re-applies
            // every color the table already holds, colors from an earlier successful load are kept
            // rather than reset to defaults.
            if (!File.Exists(configFilepath))
            {
                Init();
            }
            else
            {
                // Drops every color from earlier loads, so only keys present in this file survive;
                // the name table is not touched here and stays as it was, to be built by Init() on
                // the first name lookup that finds it empty.
                s_MaterialColorsMap.Clear();

                // Reads the whole file at once; an I/O error such as a locked or unreadable file
                // propagates to the caller, and by then the color table has already been cleared.
                var lines = File.ReadAllLines(configFilepath);
                foreach (var line in lines)
                {
                    // Trimming the whole line and then each half lets spaces sit around the key,
                    // the '=' and the value, e.g. '  Analytical_Door_Color = abc ' gives key
                    // 'Analytical_Door_Color' and value 'abc'.
                    var trimmed = line.Trim();
                    // With empty entries removed, 'key=' and '=value' give one part and are
                    // skipped, while 'key==value' still gives two parts and is read like
                    // 'key=value'; a value containing its own '=' gives three or more parts and
                    // the whole line is ignored.
                    var parts = trimmed.Split(new[] { '=' }, System.StringSplitOptions.RemoveEmptyEntries);
                    // Blank lines, lines without '=', and every malformed line fail this check, so
                    // their key gets no entry here and receives its default only when Init() later
                    // runs.
                    if (parts.Length == 2)
                    {
                        // Keys are matched with ordinal, case-sensitive string equality below, so
                        // 'analytical_room_color' or any unknown key matches no branch and the
                        // line is silently ignored.
                        var key = parts[0].Trim();
                        var value = parts[1].Trim();

                        // Parse color and transparency values
                        if (key == "Analytical_None_Color")
                        {
                            // When ParseRGBA returns null, the key still gets an entry with a
                            // fixed fallback, here gray 128,128,128 at transparency 50, so a
                            // malformed value never leaves a recognised type unmapped.
                            var rgba = Module1.ParseRGBA(value);
                            if (rgba == null)
                            {
                                var colorDefault = new Tuple<Color, int>(new Color(128, 128, 128), 50);
                                // Dictionary.Add throws ArgumentException when the key is already
                                // present, so a file listing the same key twice stops loading at
                                // the second occurrence and lines after it are never read.
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_None, colorDefault);
                            }
                            else
                            {
                                // The fourth parsed component becomes the transparency, stored as
                                // the tuple's second item exactly as read.
                                var transparency = rgba.Item4;
                                // The first three components are cast to byte because the Revit
                                // Color constructor takes byte red, green and blue; integer
                                // components from 0 to 255 pass through unchanged.
                                var color = new Tuple<Color, int>(new Color((byte)(rgba.Item1), (byte)(rgba.Item2), (byte)(rgba.Item3)), transparency);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_None, color);
                            }
                        }
                        else if (key == "Analytical_Room_Color")
                        {
                            // Room's fallback is pure red 255,0,0 with transparency 20, the only
                            // fallback in this method whose transparency is not 50.
                            var rgba = Module1.ParseRGBA(value);
                            if (rgba == null)
                            {
                                var colorDefault = new Tuple<Color, int>(new Color(255, 0, 0), 20);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Room, colorDefault);
                            }
                            else
                            {
                                var transparency = rgba.Item4;
                                var color = new Tuple<Color, int>(new Color((byte)(rgba.Item1), (byte)(rgba.Item2), (byte)(rgba.Item3)), transparency);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Room, color);
                            }
                        }
                        else if (key == "Analytical_RoomShell_Color")
                        {
                            // A RoomShell value that fails to parse falls back to light pink
                            // 255,200,200 at transparency 50.
                            var rgba = Module1.ParseRGBA(value);
                            if (rgba == null)
                            {
                                var colorDefault = new Tuple<Color, int>(new Color(255, 200, 200), 50);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_RoomShell, colorDefault);
                            }
                            else
                            {
                                var transparency = rgba.Item4;
                                var color = new Tuple<Color, int>(new Color((byte)(rgba.Item1), (byte)(rgba.Item2), (byte)(rgba.Item3)), transparency);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_RoomShell, color);
                            }
                        }
                        else if (key == "Analytical_Flat_Color")
                        {
                            // A Flat value that fails to parse falls back to dark blue 0,0,128 at
                            // transparency 50.
                            var rgba = Module1.ParseRGBA(value);
                            if (rgba == null)
                            {
                                var colorDefault = new Tuple<Color, int>(new Color(0, 0, 128), 50);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Flat, colorDefault);
                            }
                            else
                            {
                                var transparency = rgba.Item4;
                                var color = new Tuple<Color, int>(new Color((byte)(rgba.Item1), (byte)(rgba.Item2), (byte)(rgba.Item3)), transparency);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Flat, color);
                            }
                        }
                        else if (key == "Analytical_FlatShell_Color")
                        {
                            // FlatShell and FlatCeiling share the fallback 100,100,200 at 50, so
                            // without parsable values the two types look identical.
                            var rgba = Module1.ParseRGBA(value);
                            if (rgba == null)
                            {
                                var colorDefault = new Tuple<Color, int>(new Color(100, 100, 200), 50);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_FlatShell, colorDefault);
                            }
                            else
                            {
                                var transparency = rgba.Item4;
                                var color = new Tuple<Color, int>(new Color((byte)(rgba.Item1), (byte)(rgba.Item2), (byte)(rgba.Item3)), transparency);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_FlatShell, color);
                            }
                        }
                        else if (key == "Analytical_FlatCeiling_Color")
                        {
                            // FlatCeiling has its own key and entry despite sharing FlatShell's
                            // fallback, so the file can still give the two types different colors.
                            var rgba = Module1.ParseRGBA(value);
                            if (rgba == null)
                            {
                                var colorDefault = new Tuple<Color, int>(new Color(100, 100, 200), 50);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_FlatCeiling, colorDefault);
                            }
                            else
                            {
                                var transparency = rgba.Item4;
                                var color = new Tuple<Color, int>(new Color((byte)(rgba.Item1), (byte)(rgba.Item2), (byte)(rgba.Item3)), transparency);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_FlatCeiling, color);
                            }
                        }
                        else if (key == "Analytical_Door_Color")
                        {
                            // Door falls back to green 0,200,0 at 50; the door frame has a
                            // separate key with its own fallback.
                            var rgba = Module1.ParseRGBA(value);
                            if (rgba == null)
                            {
                                var colorDefault = new Tuple<Color, int>(new Color(0, 200, 0), 50);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Door, colorDefault);
                            }
                            else
                            {
                                var transparency = rgba.Item4;
                                var color = new Tuple<Color, int>(new Color((byte)(rgba.Item1), (byte)(rgba.Item2), (byte)(rgba.Item3)), transparency);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Door, color);
                            }
                        }
                        else if (key == "Analytical_DoorFrame_Color")
                        {
                            // DoorFrame, WindowFrame and Opening all fall back to yellow 255,255,0
                            // at transparency 50.
                            var rgba = Module1.ParseRGBA(value);
                            if (rgba == null)
                            {
                                var colorDefault = new Tuple<Color, int>(new Color(255, 255, 0), 50);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_DoorFrame, colorDefault);
                            }
                            else
                            {
                                var transparency = rgba.Item4;
                                var color = new Tuple<Color, int>(new Color((byte)(rgba.Item1), (byte)(rgba.Item2), (byte)(rgba.Item3)), transparency);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_DoorFrame, color);
                            }
                        }
                        else if (key == "Analytical_Window_Color")
                        {
                            // A Window value that fails to parse falls back to blue 0,100,200 at
                            // transparency 50.
                            var rgba = Module1.ParseRGBA(value);
                            if (rgba == null)
                            {
                                var colorDefault = new Tuple<Color, int>(new Color(0, 100, 200), 50);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Window, colorDefault);
                            }
                            else
                            {
                                var transparency = rgba.Item4;
                                var color = new Tuple<Color, int>(new Color((byte)(rgba.Item1), (byte)(rgba.Item2), (byte)(rgba.Item3)), transparency);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Window, color);
                            }
                        }
                        else if (key == "Analytical_WindowFrame_Color")
                        {
                            // WindowFrame and WindowGlass are separate keys and separate types, so
                            // frame and glass can be colored independently.
                            var rgba = Module1.ParseRGBA(value);
                            if (rgba == null)
                            {
                                var colorDefault = new Tuple<Color, int>(new Color(255, 255, 0), 50);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_WindowFrame, colorDefault);
                            }
                            else
                            {
                                var transparency = rgba.Item4;
                                var color = new Tuple<Color, int>(new Color((byte)(rgba.Item1), (byte)(rgba.Item2), (byte)(rgba.Item3)), transparency);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_WindowFrame, color);
                            }
                        }
                        else if (key == "Analytical_WindowGlass_Color")
                        {
                            // WindowGlass falls back to 203,82,132 at transparency 50 when its
                            // value does not parse.
                            var rgba = Module1.ParseRGBA(value);
                            if (rgba == null)
                            {
                                var colorDefault = new Tuple<Color, int>(new Color(203, 82, 132), 50);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_WindowGlass, colorDefault);
                            }
                            else
                            {
                                var transparency = rgba.Item4;
                                var color = new Tuple<Color, int>(new Color((byte)(rgba.Item1), (byte)(rgba.Item2), (byte)(rgba.Item3)), transparency);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_WindowGlass, color);
                            }
                        }
                        else if (key == "Analytical_Stair_Color")
                        {
                            // Stair, StairsRun, StairsLanding and Other each fall back to
                            // 255,128,255 at transparency 50 when their value fails to parse.
                            var rgba = Module1.ParseRGBA(value);
                            if (rgba == null)
                            {
                                var colorDefault = new Tuple<Color, int>(new Color(255, 128, 255), 50);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Stair, colorDefault);
                            }
                            else
                            {
                                var transparency = rgba.Item4;
                                var color = new Tuple<Color, int>(new Color((byte)(rgba.Item1), (byte)(rgba.Item2), (byte)(rgba.Item3)), transparency);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Stair, color);
                            }
                        }
                        else if (key == "Analytical_StairsRun_Color")
                        {
                            // StairsRun is stored under its own type, so runs can be recolored
                            // apart from Stair even though their fallbacks match.
                            var rgba = Module1.ParseRGBA(value);
                            if (rgba == null)
                            {
                                var colorDefault = new Tuple<Color, int>(new Color(255, 128, 255), 50);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_StairsRun, colorDefault);
                            }
                            else
                            {
                                var transparency = rgba.Item4;
                                var color = new Tuple<Color, int>(new Color((byte)(rgba.Item1), (byte)(rgba.Item2), (byte)(rgba.Item3)), transparency);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_StairsRun, color);
                            }
                        }
                        else if (key == "Analytical_StairsLanding_Color")
                        {
                            var rgba = Module1.ParseRGBA(value);
                            if (rgba == null)
                            {
                                var colorDefault = new Tuple<Color, int>(new Color(255, 128, 255), 50);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_StairsLanding, colorDefault);
                            }
                            else
                            {
                                var transparency = rgba.Item4;
                                var color = new Tuple<Color, int>(new Color((byte)(rgba.Item1), (byte)(rgba.Item2), (byte)(rgba.Item3)), transparency);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_StairsLanding, color);
                            }
                        }
                        else if (key == "Analytical_Other_Color")
                        {
                            var rgba = Module1.ParseRGBA(value);
                            if (rgba == null)
                            {
                                var colorDefault = new Tuple<Color, int>(new Color(255, 128, 255), 50);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Other, colorDefault);
                            }
                            else
                            {
                                var transparency = rgba.Item4;
                                var color = new Tuple<Color, int>(new Color((byte)(rgba.Item1), (byte)(rgba.Item2), (byte)(rgba.Item3)), transparency);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Other, color);
                            }
                        }
                        else if (key == "Analytical_ExternalShellObject_Color")
                        {
                            // ExternalShellObject falls back to brown 139,69,19 at transparency
                            // 50.
                            var rgba = Module1.ParseRGBA(value);
                            if (rgba == null)
                            {
                                var colorDefault = new Tuple<Color, int>(new Color(139, 69, 19), 50);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_ExternalShellObject, colorDefault);
                            }
                            else
                            {
                                var transparency = rgba.Item4;
                                var color = new Tuple<Color, int>(new Color((byte)(rgba.Item1), (byte)(rgba.Item2), (byte)(rgba.Item3)), transparency);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_ExternalShellObject, color);
                            }
                        }
                        else if (key == "Analytical_ShadingObject_Color")
                        {
                            // ShadingObject falls back to gray 128,128,128 at 50, the same color
                            // as None.
                            var rgba = Module1.ParseRGBA(value);
                            if (rgba == null)
                            {
                                var colorDefault = new Tuple<Color, int>(new Color(128, 128, 128), 50);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_ShadingObject, colorDefault);
                            }
                            else
                            {
                                var transparency = rgba.Item4;
                                var color = new Tuple<Color, int>(new Color((byte)(rgba.Item1), (byte)(rgba.Item2), (byte)(rgba.Item3)), transparency);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_ShadingObject, color);
                            }
                        }
                        else if (key == "Analytical_Opening_Color")
                        {
                            // Opening is the last recognised key; a line whose key matches none of
                            // these 18 branches falls through and adds nothing.
                            var rgba = Module1.ParseRGBA(value);
                            if (rgba == null)
                            {
                                var colorDefault = new Tuple<Color, int>(new Color(255, 255, 0), 50);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Opening, colorDefault);
                            }
                            else
                            {
                                var transparency = rgba.Item4;
                                var color = new Tuple<Color, int>(new Color((byte)(rgba.Item1), (byte)(rgba.Item2), (byte)(rgba.Item3)), transparency);
                                s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Opening, color);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initializes default material name and color mappings for analytical object types.
        /// </summary>
        private static void Init()
        {
            // Takes a snapshot of the colors already in the table before clearing, so colors read
            // by Init(path) survive the reset and are restored at the end; on a call with nothing
            // loaded the snapshot is empty and only defaults remain.
            var loadedColors = new Dictionary<AnalyticalObjectType, Tuple<Autodesk.Revit.DB.Color, int>>(s_MaterialColorsMap);
            // Both tables are cleared first so the Add calls below never meet an existing key,
            // however many times Init() runs.
            s_MaterialNamesMap.Clear();
            s_MaterialColorsMap.Clear();

            // Default names for analytical object types
            s_MaterialNamesMap.Add(AnalyticalObjectType.AOT_None, s_AnalyticalNoneMaterialName);
            // Each of the 18 types gets its name from the string fields at the bottom of the
            // class, e.g. AOT_Room maps to 'Alviria.Abstract.Room'; GetMaterialName returns only
            // these strings.
            s_MaterialNamesMap.Add(AnalyticalObjectType.AOT_Room, s_AnalyticalRoomMaterialName);
            s_MaterialNamesMap.Add(AnalyticalObjectType.AOT_RoomShell, s_AnalyticalRoomShellMaterialName);
            s_MaterialNamesMap.Add(AnalyticalObjectType.AOT_Flat, s_AnalyticalFlatMaterialName);
            s_MaterialNamesMap.Add(AnalyticalObjectType.AOT_FlatShell, s_AnalyticalFlatShellMaterialName);
            s_MaterialNamesMap.Add(AnalyticalObjectType.AOT_FlatCeiling, s_AnalyticalFlatCeilingMaterialName);
            s_MaterialNamesMap.Add(AnalyticalObjectType.AOT_Door, s_AnalyticalDoorMaterialName);
            s_MaterialNamesMap.Add(AnalyticalObjectType.AOT_DoorFrame, s_AnalyticalDoorFrameMaterialName);
            s_MaterialNamesMap.Add(AnalyticalObjectType.AOT_Window, s_AnalyticalWindowMaterialName);
            s_MaterialNamesMap.Add(AnalyticalObjectType.AOT_WindowFrame, s_AnalyticalWindowFrameMaterialName);
            s_MaterialNamesMap.Add(AnalyticalObjectType.AOT_Stair, s_AnalyticalStairMaterialName);
            s_MaterialNamesMap.Add(AnalyticalObjectType.AOT_StairsRun, s_AnalyticalStairsRunMaterialName);
            s_MaterialNamesMap.Add(AnalyticalObjectType.AOT_StairsLanding, s_AnalyticalStairsLandingMaterialName);
            s_MaterialNamesMap.Add(AnalyticalObjectType.AOT_Other, s_AnalyticalOtherMaterialName);
            s_MaterialNamesMap.Add(AnalyticalObjectType.AOT_ExternalShellObject, s_AnalyticalExternalShellObjectMaterialName);
            s_MaterialNamesMap.Add(AnalyticalObjectType.AOT_ShadingObject, s_AnalyticalShadingObjectMaterialName);
            s_MaterialNamesMap.Add(AnalyticalObjectType.AOT_Opening, s_AnalyticalOpeningMaterialName);
            s_MaterialNamesMap.Add(AnalyticalObjectType.AOT_WindowGlass, s_AnalyticalWindowGlassMaterialName);

            // Default colors and transparency for analytical object types
            var colorNone = new Tuple<Autodesk.Revit.DB.Color, int>(new Color(128, 128, 128), 50);
            // Defaults cover the same 18 types as the name table, so after this method the
            // ContainsKey check in GetMaterialColor succeeds for every type that has a name.
            s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_None, colorNone);
            // Room is the one default with transparency 20; every other type gets 50.
            var colorRoom = new Tuple<Autodesk.Revit.DB.Color, int>(new Color(255, 0, 0), 20);
            s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Room, colorRoom);
            var colorRoomShell = new Tuple<Autodesk.Revit.DB.Color, int>(new Color(255, 200, 200), 50);
            s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_RoomShell, colorRoomShell);
            var colorFlat = new Tuple<Autodesk.Revit.DB.Color, int>(new Color(0, 0, 128), 50);
            s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Flat, colorFlat);
            var colorFlatShell = new Tuple<Autodesk.Revit.DB.Color, int>(new Color(100, 100, 200), 50);
            s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_FlatShell, colorFlatShell);
            var colorFlatCeiling = new Tuple<Autodesk.Revit.DB.Color, int>(new Color(100, 100, 200), 50);
            s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_FlatCeiling, colorFlatCeiling);
            var colorDoor = new Tuple<Autodesk.Revit.DB.Color, int>(new Color(0, 200, 0), 50);
            s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Door, colorDoor);
            var colorDoorFrame = new Tuple<Autodesk.Revit.DB.Color, int>(new Color(255, 255, 0), 50);
            s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_DoorFrame, colorDoorFrame);
            var colorWindow = new Tuple<Autodesk.Revit.DB.Color, int>(new Color(0, 100, 200), 50);
            s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Window, colorWindow);
            var colorWindowFrame = new Tuple<Autodesk.Revit.DB.Color, int>(new Color(255, 255, 0), 50);
            s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_WindowFrame, colorWindowFrame);
            var colorStair = new Tuple<Autodesk.Revit.DB.Color, int>(new Color(255, 128, 255), 50);
            s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Stair, colorStair);
            var colorStairsRun = new Tuple<Autodesk.Revit.DB.Color, int>(new Color(255, 128, 255), 50);
            s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_StairsRun, colorStairsRun);
            var colorStairsLanding = new Tuple<Autodesk.Revit.DB.Color, int>(new Color(255, 128, 255), 50);
            s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_StairsLanding, colorStairsLanding);
            var colorOther = new Tuple<Autodesk.Revit.DB.Color, int>(new Color(128, 128, 128), 50);
            s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Other, colorOther);
            var colorExternalShellObject = new Tuple<Autodesk.Revit.DB.Color, int>(new Color(139, 69, 19), 50);
            s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_ExternalShellObject, colorExternalShellObject);
            var colorShadingObject = new Tuple<Autodesk.Revit.DB.Color, int>(new Color(128, 128, 128), 50);
            s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_ShadingObject, colorShadingObject);
            var colorOpening = new Tuple<Autodesk.Revit.DB.Color, int>(new Color(255, 255, 0), 50);
            s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_Opening, colorOpening);
            var colorWindowGlass = new Tuple<Autodesk.Revit.DB.Color, int>(new Color(203, 82, 132), 50);
            s_MaterialColorsMap.Add(AnalyticalObjectType.AOT_WindowGlass, colorWindowGlass);

            // Colors loaded from the configuration file take precedence over defaults
            foreach (var loaded in loadedColors)
            {
                // The indexer overwrites a default with the loaded value. Example: if the file set
                // only Door, this loop replaces Door's 0,200,0 default with the loaded color and
                // leaves the other 17 defaults in place.
                s_MaterialColorsMap[loaded.Key] = loaded.Value;
            }
        }

        /// <summary>
        /// Gets the material name for a given analytical object type.
        /// </summary>
        /// <param name="analyticalType">The analytical object type.</param>
        /// <returns>The material name.</returns>
        public static string GetMaterialName(AnalyticalObjectType analyticalType)
        {
            // Init(path) fills only colors, so the first name lookup after it reaches this call;
            // Init() then builds the names and keeps the loaded colors through its snapshot.
            if (s_MaterialNamesMap.Count == 0)
            {
                Init();
            }
            // The indexer throws KeyNotFoundException for a type that Init() does not add.
            return s_MaterialNamesMap[analyticalType];
        }
        /// <summary>
        /// Gets the material color for a given analytical object type.
        /// </summary>
        /// <param name="analyticalType">The analytical object type.</param>
        /// <returns>Tuple containing the color and transparency value.</returns>
        public static Tuple<Autodesk.Revit.DB.Color, int> GetMaterialColor(AnalyticalObjectType analyticalType)
        {
            // A type missing from a partial file triggers a full rebuild: with only Room loaded,
            // asking for Door runs Init(), which adds all defaults, restores the loaded Room
            // color, and this method then returns Door's 0,200,0 at 50. With nothing loaded yet,
            // the first call here fills both tables.
            if (!s_MaterialColorsMap.ContainsKey(analyticalType))
            {
                Init();
            }
            // Item1 is the Revit color and Item2 the transparency, either as read from the file or
            // as defaulted.
            return s_MaterialColorsMap[analyticalType];
        }

        // Material name constants
        private static string s_AnalyticalNoneMaterialName = "Alviria.Abstract.None";
        /// <summary>
        /// Each name is the prefix 'Alviria.Abstract.' followed by the type name; these are the
        /// values Init() puts in the name table.
        /// </summary>
        private static string s_AnalyticalRoomMaterialName = "Alviria.Abstract.Room";
        private static string s_AnalyticalRoomShellMaterialName = "Alviria.Abstract.RoomShell";
        private static string s_AnalyticalFlatMaterialName = "Alviria.Abstract.Flat";
        private static string s_AnalyticalFlatShellMaterialName = "Alviria.Abstract.FlatShell";
        private static string s_AnalyticalFlatCeilingMaterialName = "Alviria.Abstract.FlatCeiling";
        private static string s_AnalyticalDoorMaterialName = "Alviria.Abstract.Door";
        private static string s_AnalyticalDoorFrameMaterialName = "Alviria.Abstract.DoorFrame";
        private static string s_AnalyticalWindowMaterialName = "Alviria.Abstract.Window";
        private static string s_AnalyticalWindowFrameMaterialName = "Alviria.Abstract.WindowFrame";
        private static string s_AnalyticalStairMaterialName = "Alviria.Abstract.Stair";
        private static string s_AnalyticalStairsRunMaterialName = "Alviria.Abstract.StairsRun";
        private static string s_AnalyticalStairsLandingMaterialName = "Alviria.Abstract.StairsLanding";
        private static string s_AnalyticalOtherMaterialName = "Alviria.Abstract.Other";
        private static string s_AnalyticalExternalShellObjectMaterialName = "Alviria.Abstract.ExternalShellObject";
        private static string s_AnalyticalShadingObjectMaterialName = "Alviria.Abstract.ShadingObject";
        private static string s_AnalyticalOpeningMaterialName = "Alviria.Abstract.Opening";
        private static string s_AnalyticalWindowGlassMaterialName = "Alviria.Abstract.WindowGlass";

        // Dictionaries for material names and color mappings
        private static Dictionary<AnalyticalObjectType, string> s_MaterialNamesMap = new Dictionary<AnalyticalObjectType, string>();
        /// <summary>
        /// Pairs each type with a Revit Color and an integer transparency; written by both Init
        /// overloads and read by GetMaterialColor, and its contents carry over through Init() by
        /// way of the snapshot taken at its start.
        /// </summary>
        private static Dictionary<AnalyticalObjectType, Tuple<Autodesk.Revit.DB.Color, int>> s_MaterialColorsMap = new Dictionary<AnalyticalObjectType, Tuple<Autodesk.Revit.DB.Color, int>>();
    }
}
