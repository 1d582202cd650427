/*
 * Turns a level text asset into per-floor data. ParseLevel strips tabs and spaces and splits the
 * text into lines. The LevelTxt constructor skips blank and // lines, lets a WINDOWS_POSITIONS
 * line override the five window offsets, and turns every other line into a FloorTxt whose
 * WindowTxt entries decode each window code. The file lists floors top first, so the list is
 * reversed to make index 0 the bottom floor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

public class LevelFileParser {

    public class LevelTxt {
        public List<FloorTxt> floors;
        public float[] windowsPositions = new float[5] { -0.375f, -0.17f, 0, 0.17f, 0.38f };

        public LevelTxt(String[] levelString) {
            floors = new List<FloorTxt>();

            // Sprite index carried from line to line, starting at 0; a header without a bracket
            // reuses the last index given.
            var lastIndex = 0;
            for (var i = 0; i < levelString.Length; i++) {
                var textLine = levelString[i].Trim(new[]{ ' ' });

                if (textLine.StartsWith("//") || textLine.Length == 0) {
                    continue;
                }
                if (textLine.StartsWith("WINDOWS_POSITIONS")) {
                    // For example, WINDOWS_POSITIONS:-0.4;-0.2;0;0.2;0.4 replaces all five
                    // defaults. Extra values are ignored and missing ones keep their defaults. The
                    // en-US culture makes the dot the decimal mark, and a value that fails to
                    // parse becomes 0.
                    var positionStrings = textLine.Split(new[]{ ':' }) [1].Split(new[]{ ';' });
                    if (windowsPositions.Length != positionStrings.Length) {
                        Debug.Log("there should be " + windowsPositions.Length + " numbers instead of " + positionStrings.Length);
                    }
                    CultureInfo en = new CultureInfo("en-US");
                    for (var j = 0; j < windowsPositions.Length && j < positionStrings.Length; j++) {
                        float.TryParse(positionStrings[j], NumberStyles.Float, en, out windowsPositions[j]); // should be point
                    }
                } else {
                    string[] floorArray = textLine.Split(new[]{ ':' });
                    var isContainBridge = false;
                    if (floorArray.Length > 1) {
                        // if we should use last used spriteIndex
                        var indexOfBracket = floorArray[0].IndexOf('[') + 1;
                        if (indexOfBracket != 0) {
                            lastIndex = (int) Char.GetNumericValue(floorArray[0][indexOfBracket]);
                        }
                        // building number of bridge
                        isContainBridge = floorArray[0].Contains("-B");
                    }

                    floors.Add(new FloorTxt(lastIndex, textLine.Split(new[]{ ':' }) [1], isContainBridge));
                }
            }
            // revert list becaue we should go from bottom to top
            floors.Reverse();
        }

        public class FloorTxt {
            public int floorSpriteIndex;
            public WindowTxt[] windows = new WindowTxt[5];
            public bool isContainBridge = false;

            private static char[] separators = new char[]{ ',' };

            public FloorTxt(int currentSpriteIndex, String floorString, bool isContainBridge) {
                floorSpriteIndex = currentSpriteIndex;  

                // A floor line holds at most five comma-separated window codes, one per slot.
                var windows = floorString.Split(separators);
                for (var i = 0; i < windows.Length; i++) {
                    this.windows[i] = new WindowTxt(windows[i]);
                }                
                this.isContainBridge = isContainBridge;
            }
        }

        public class WindowTxt {
            public WindowFactory.WindowType windowType;
            public WindowFactory.BalconyType balconyType;
            public WindowFactory.AddonType powerUpType;

            private static char[] separators = new char[]{ '-' };

            public WindowTxt(string windowString) {
                var windowArray = windowString.Split(separators);

                // set window type. if window is x window only
                if (windowArray[0] == "x") {
                    windowType = WindowFactory.WindowType.NONE;
                } else {
                    windowType = WindowFactory.WindowType.SIMPLE;
                }

                // balconyType
                switch (windowArray[0]) {
                    case "x":
                        break;
                    case "0":
                        balconyType = WindowFactory.BalconyType.NONE;
                        break;
                    case "1":
                        balconyType = WindowFactory.BalconyType.SIMPLE;
                        break;
                    case "2":
                        balconyType = WindowFactory.BalconyType.BROKEN;
                        break;
                    default:
                        Debug.Log("there is no " + windowArray[0] + " type");
                        break;
                }

                // addon
                if (windowArray.Length > 1) {
                    switch (windowArray[1]) {
                        case "c":
                            powerUpType = WindowFactory.AddonType.CLOUD;
                            break;
                        case "d":
                            powerUpType = WindowFactory.AddonType.DRONE;
                            break;
                        case "f":
                            powerUpType = WindowFactory.AddonType.FLOCK;
                            break;
                        case "j":
                            powerUpType = WindowFactory.AddonType.JET_PACK;
                            break;
                        case "p":
                            powerUpType = WindowFactory.AddonType.PEOPLE;
                            break;
                        case "k":
                            powerUpType = WindowFactory.AddonType.KEY;
                            break;
                        default:
                            Debug.Log("there is no " + windowArray[1] + " type");
                            break;
                    }
                } else {
                    powerUpType = WindowFactory.AddonType.NONE;
                }
            }
        }
    }

    public static LevelTxt ParseLevel(TextAsset levelFile) {
        // Every tab and space is removed before parsing, and both CRLF and LF line endings split
        // correctly.
        var stringToParse = Regex.Replace(levelFile.text, @"\t", string.Empty);
        // remove spaces
        stringToParse = Regex.Replace(stringToParse, @" ", string.Empty);
        // split by lines
        var lines = stringToParse.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

        return new LevelTxt(lines);
    }
}
