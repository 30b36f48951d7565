/*
 * Runs once in Start and rewrites line drawings stored as JSON text assets, cutting down the
 * number of points in their lines. Each asset is deserialized with Newtonsoft.Json into
 * DrawingData. Each line is then either copied unchanged or rebuilt with fewer points by merging
 * each new point into the last kept segment when DrawingUtilities.ShouldMergeOnLine allows it. The
 * rebuilt DrawingData is written to Application.dataPath/EasterEggDrawings/<asset name>.json.
 * Point counts before and after are logged per file, and the thread sleeps one second between
 * files.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;

public class LineDataSimplifier : MonoBehaviour
{
      /// <summary>
      /// Passed unchanged as the tolerance argument of every DrawingUtilities.ShouldMergeOnLine
      /// call, so its effect depends entirely on that method.
      /// </summary>
      public float intolerance = 2;
      /// <summary>
      /// Lines whose thickness is strictly below this or strictly above maxThicknessThreshhold are
      /// copied unsimplified; both bounds are inclusive, so with the default max of 8 a thickness
      /// of 8 is simplified and 8.5 is not.
      /// </summary>
      public float minThicknessThreshhold;
      public float maxThicknessThreshhold = 8;

      /// <summary>
      /// Lines whose colour maps to one of these EpicColor values are copied unsimplified; an empty
      /// array skips the colour lookup entirely.
      /// </summary>
      public EpicColor[] ignoreColors;

      /// <summary>
      /// All Drawings to simplify
      /// </summary>
      public TextAsset[] drawingsToSimplify;

      void Start()
      {
            // Every asset is handled independently, and the point counters restart at zero for
            // each file.
            for (int i = 0; i < drawingsToSimplify.Length; i++)
            {
                  //Debug stuff
                  int originalPoints = 0;
                  int outputPointCount = 0;

                  //setup
                  string currentFileName = drawingsToSimplify[i].name;
                  DrawingData dd = JsonConvert.DeserializeObject<DrawingData>(drawingsToSimplify[i].ToString());
                  List<LineData> allInputLines = new List<LineData>();

                  for (int j = 0; j < dd.lines.Count; j++)
                  {
                        LineData tmpInputLine = dd.lines[j];


                        //check thickness
                        if (tmpInputLine.thickness < minThicknessThreshhold || tmpInputLine.thickness > maxThicknessThreshhold)
                        {
                              // The untouched LineData is added in its original position, so line
                              // order and z-ordering data survive the pass.
                              allInputLines.Add(tmpInputLine);
                              continue;
                        }

                        //check color ignore
                        if (ignoreColors.Length > 0)
                        {

                              // The stored vector's w, x, y and z become the Color's r, g, b and a
                              // in that order, before it is mapped to an EpicColor.
                              Color c = new Color(tmpInputLine.color.w,
                                          tmpInputLine.color.x,
                                          tmpInputLine.color.y,
                                          tmpInputLine.color.z);

                              EpicColor ec = EpicColors.GetEnumFromColor(c);

                              if (ignoreColors.Contains<EpicColor>(ec))
                              {
                                    allInputLines.Add(tmpInputLine);
                                    continue;
                              }
                        }

                        //simplify
                        LineData outputLine = new LineData(); //the final product
                        List<Vector3Data> outputPoints = new List<Vector3Data>();//just for simplification
                        originalPoints += tmpInputLine.points.Count;


                        foreach (Vector3Data v3 in tmpInputLine.points)
                        {

                              // The first two points of every line are always kept, so a line of
                              // two points or fewer comes out unchanged.
                              if (outputPoints.Count < 2)
                              {
                                    outputPoints.Add(v3);
                              }
                              else
                              {
                                    Vector3 oldPointA = outputPoints[outputPoints.Count - 2].ToVector3();
                                    Vector3 oldPointB = outputPoints[outputPoints.Count - 1].ToVector3();

                                    // When the merge test passes, the last kept point is replaced
                                    // by v3, so the point before it stays as the segment's anchor
                                    // and the segment is stretched; for points P0..P3 where P2 and
                                    // P3 both pass, the list goes [P0,P1], then [P0,P2], then
                                    // [P0,P3].
                                    if (DrawingUtilities.ShouldMergeOnLine(oldPointA, oldPointB, v3.ToVector3(), intolerance))
                                          outputPoints[outputPoints.Count - 1] = v3;
                                    else
                                          outputPoints.Add(v3);

                              }

                        }//end foreach
                        outputLine.points = outputPoints;
                        outputPointCount += outputLine.points.Count;
                        // Colour, thickness and zIndex are copied across so the rebuilt line
                        // differs from its input only in its points.
                        outputLine.color = tmpInputLine.color;
                        outputLine.thickness = tmpInputLine.thickness;
                        outputLine.zIndex = tmpInputLine.zIndex;
                        outputLine.points = outputPoints;
                        allInputLines.Add(outputLine);
                        //end for
                  }

                  // Simplified and copied lines are stored in their original order in place of the
                  // input list.
                  dd.lines = allInputLines;

                  Debug.Log(currentFileName + " Original Points: " + originalPoints);
                  Debug.Log(currentFileName + " New Points: " + outputPointCount);

                  var json = JsonConvert.SerializeObject(dd);
                  // File.WriteAllText overwrites any existing file of the same name and throws if
                  // the EasterEggDrawings folder does not exist.
                  File.WriteAllText(Application.dataPath + "/EasterEggDrawings/" + currentFileName + ".json", json);
                  Thread.Sleep(1000);
            }
      }
}
