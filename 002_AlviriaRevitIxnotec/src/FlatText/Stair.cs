/*
 * Represents one stair element (a run or a landing) as a closed contour of point numbers that
 * index into the owning model's point table, with a stair-type number that indexes its type table.
 * Instances are built from Revit StairsRun or StairsLanding geometry, or parsed from a text line
 * of numbers, and turned back into text or into analytical DirectShape objects. The model is
 * reached through Parent, which must be a StairScheldue whose own Parent is an IxnotecModel;
 * otherwise the geometric methods return empty results. getProjection finds the edge of this
 * contour that runs parallel and close to an edge of a neighbouring stair, pass or vent.
 * extendLoops then inserts the projected points into both contours so that the two outlines share
 * vertices.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Alviria.Revit.Analysis;
using Alviria.Revit.Services;
using Alviria.Revit.Utils;
using Autodesk.Revit.DB.Architecture;

using RevitID = System.Int32;

namespace Alviria.Revit.Ixnotec.FlatText
{
	/// <summary>
	/// Points is read as a closed polygon: the edge after the last entry goes back to the first.
	/// </summary>
	public class Stair : IObjectBase
	{
		/// <summary>
		/// Protected so that callers go through the static Create overloads, which fill in type,
		/// points and, for Revit sources, parent and number.
		/// </summary>
		protected Stair()
		{
			StairType = -1; // no valid type
			Points = new List<int>();
		}


		/// <summary>
		/// Returns either zero or two projections of a neighbour edge onto this stair's contour, in
		/// meters converted to Revit internal units. It is empty when the parent chain is missing,
		/// the neighbour is of another type, or no edge pair is both parallel and close enough.
		/// </summary>
		public LinkedList<ProjectionInfo> getProjection(IObjectBase aElement)
		{
            System.Type currentType = typeof(StairScheldue);
            if (!Utils.Common.IsInstance(Parent, currentType))
			{
                GC.KeepAlive(this);
                return new LinkedList<ProjectionInfo>();
			}

			StairScheldue aStairScheldue = (StairScheldue)Parent;
            System.Type cuType = typeof(IxnotecModel);
            if (!Utils.Common.IsInstance(aStairScheldue.Parent, cuType))
            {
                GC.KeepAlive(this);
                return new LinkedList<ProjectionInfo>();
			}

			IxnotecModel aIxnotecMod = aStairScheldue.Parent;
			// Each entry holds a neighbour edge as (start point number, end point number, line),
			// in contour order.
			List<Tuple<int, int, Curve>> tmp = new List<Tuple<int, int, Curve>>();

			if (Utils.Common.IsInstance(aElement, typeof(Stair)))
			{
				Stair aStair = (Stair)aElement;
				
				// The i < Count-1 test makes the last iteration emit the closing edge from the
				// last point back to the first. For points [3,5,8] the edges are 3→5, 5→8 and 8→3.
				for (int i = 0; i < aStair.Points.Count; i++)
				{
                    Point aPoint = null;
					if (i < (aStair.Points.Count - 1))
						aPoint = aIxnotecMod.Points.Items[aStair.Points[i]];
					else
						aPoint = aIxnotecMod.Points.Items[aStair.Points[aStair.Points.Count - 1]];

					Point nextPoint = null;
					if (i < (aStair.Points.Count - 1))
						nextPoint = aIxnotecMod.Points.Items[aStair.Points[i + 1]];
					else
						nextPoint = aIxnotecMod.Points.Items[aStair.Points[0]];

					// Only in the stair case are edges whose two ends have the same point number
					// skipped.
					if (aPoint.Number != nextPoint.Number)
					{
                        XYZ endPoint = new XYZ(nextPoint.X, nextPoint.Y, nextPoint.Z);
                        Line line = Line.CreateBound(new XYZ(aPoint.X, aPoint.Y, aPoint.Z), endPoint);
						tmp.Add(new Tuple<int, int, Curve>(aPoint.Number, nextPoint.Number, line));
					}
				}
			}
			else if (Utils.Common.IsInstance(aElement, typeof(Pass)))
			{
				Pass aPass = (Pass)aElement;
				for (int i = 0; i < aPass.Contour.Count; i++)
				{
                    Point aPoint = null;
					if (i < (aPass.Contour.Count - 1))
						aPoint = aIxnotecMod.Points.Items[aPass.Contour[i]];
					else
						aPoint = aIxnotecMod.Points.Items[aPass.Contour[aPass.Contour.Count - 1]];

					Point nextPoint = null;
					if (i < (aPass.Contour.Count - 1))
						nextPoint = aIxnotecMod.Points.Items[aPass.Contour[i + 1]];
					else
						nextPoint = aIxnotecMod.Points.Items[aPass.Contour[0]];

                    XYZ endPoint = new XYZ(nextPoint.X, nextPoint.Y, nextPoint.Z);
                    Line line = Line.CreateBound(new XYZ(aPoint.X, aPoint.Y, aPoint.Z), endPoint);
					tmp.Add(new Tuple<int, int, Curve>(aPoint.Number, nextPoint.Number, line));
				}
			}
			else if (Utils.Common.IsInstance(aElement, typeof(VentVItem)))
			{
				VentVItem aVent = (VentVItem)aElement;
				for (int i = 0; i < aVent.Contour.Count; i++)
				{
                    Point aPoint = null;
					if (i < (aVent.Contour.Count - 1))
						aPoint = aIxnotecMod.Points.Items[aVent.Contour[i]];
					else
						aPoint = aIxnotecMod.Points.Items[aVent.Contour[aVent.Contour.Count - 1]];

					Point nextPoint = null;
					if (i < (aVent.Contour.Count - 1))
						nextPoint = aIxnotecMod.Points.Items[aVent.Contour[i + 1]];
					else
						nextPoint = aIxnotecMod.Points.Items[aVent.Contour[0]];

                    XYZ endPoint = new XYZ(nextPoint.X, nextPoint.Y, nextPoint.Z);
                    Line line = Line.CreateBound(new XYZ(aPoint.X, aPoint.Y, aPoint.Z), endPoint);
					tmp.Add(new Tuple<int, int, Curve>(aPoint.Number, nextPoint.Number, line));
				}
			}

			int loopNumber = -1;
			Point refPoint = null;
			Point refPoint2 = null;
            Tuple<double, Curve, Tuple<int, int, Curve>> t = null;
			foreach(var item in tmp)
			{
                XYZ x = item.Item3.GetEndPoint(0);
                XYZ y = item.Item3.GetEndPoint(1);
                // Only the direction's axis matters, because the parallel test below uses the
                // absolute dot product.
                XYZ direction = x.Subtract(y).Normalize();;
				for (int i = 0; i < Points.Count; i++)
				{
                    Point p1 = null;
					if (i < (Points.Count - 1))
						p1 = aIxnotecMod.Points.Items[Points[i]];
					else
						p1 = aIxnotecMod.Points.Items[Points[Points.Count - 1]];

					Point p2 = null;
					if (i < (Points.Count - 1))
						p2 = aIxnotecMod.Points.Items[Points[i + 1]];
					else
						p2 = aIxnotecMod.Points.Items[Points[0]];

                    XYZ endPoint = new XYZ(p2.X, p2.Y, p2.Z);
                    Line line = Line.CreateBound(new XYZ(p1.X, p1.Y, p1.Z), endPoint);
					var vec1 = line.Direction;
					var vec2 = direction;
					// Edges count as parallel when |dot| is within 0.01 of 1, so opposite
					// directions also match. For example, a dot of -0.995 gives |0.995-1| = 0.005,
					// which passes.
					bool parrallel = (System.Math.Abs(System.Math.Abs(vec1.DotProduct(vec2)) - 1.0) < 0.01);
					if (parrallel == true)
					{
                        double distace;
						// The smaller of the two endpoint distances is used. Line.Distance
						// measures to the bounded segment, so only one end needs to lie near this
						// edge.
						if (line.Distance(x) < line.Distance(y))
							distace = line.Distance(x);
						else
							distace = line.Distance(y);

						// The threshold is 0.1 in the stored coordinate units, which the results
						// below treat as meters.
						if (distace < 100.0/1000.0)
						{
							// The first close parallel pair seeds t. After that, a pair replaces
							// it only if it is strictly closer, so on a tie the earliest pair
							// found is kept.
							if (t == null)
							{
								t = new Tuple<double, Curve, Tuple<int, int, Curve>>(distace, line, item);
								// loopNumber is only ever set to 0 here, so both projections
								// report loop index 0.
								loopNumber = 0;
								refPoint = p1;
								refPoint2 = p2;
							}

							if (t.Item1 > distace)
							{
								t = new Tuple<double, Curve, Tuple<int, int, Curve>>(distace, line, item);
								loopNumber = 0;
                                refPoint = p1;
                                refPoint2 = p2;
							}
						}
                    }
				}
			}

			if (t == null)
			{
                GC.KeepAlive(this);
                return new LinkedList<ProjectionInfo>();
			}

            LinkedList<ProjectionInfo> result = new LinkedList<ProjectionInfo>();

            // Both ends of the chosen neighbour edge are projected onto the chosen own edge.
            // previousN records which neighbour point each projection stands for, so extendLoops
            // can renumber that point.
            Curve t3 = t.Item2;
			XYZ point = t.Item3.Item3.GetEndPoint(0);
            IntersectionResult result1 = t3.Project(point);
            ProjectionInfo projection = new ProjectionInfo();
            projection.distance = result1.Distance;
            // Project works in the point coordinates as stored. Only the resulting XYZ is scaled
            // with ToInternalFromMeters, while distance stays unscaled.
            projection.xyz = new XYZ(UnitConverter.ToInternalFromMeters(result1.XYZPoint.X), UnitConverter.ToInternalFromMeters(result1.XYZPoint.Y), UnitConverter.ToInternalFromMeters(result1.XYZPoint.Z));
            projection.n1 = refPoint.Number;
            projection.n2 = refPoint2.Number;
            projection.previousN = t.Item3.Item1;
            projection.loopIndex = loopNumber;
            result.AddLast(projection);

            Curve t4 = t.Item2;
            XYZ point4 = t.Item3.Item3.GetEndPoint(1);
            IntersectionResult result2 = t4.Project(point4);
            ProjectionInfo projection2 = new ProjectionInfo();
            projection2.distance = result2.Distance;
            projection2.xyz = new XYZ(UnitConverter.ToInternalFromMeters(result2.XYZPoint.X), UnitConverter.ToInternalFromMeters(result2.XYZPoint.Y), UnitConverter.ToInternalFromMeters(result2.XYZPoint.Z));
            projection2.n1 = refPoint.Number;
            projection2.n2 = refPoint2.Number;
            projection2.previousN = t.Item3.Item2;
            projection2.loopIndex = loopNumber;
            result.AddLast(projection2);


            GC.KeepAlive(this);
            return result;
		}
		
		/// <summary>
		/// Uses the two projections from getProjection to add new model points on this stair's
		/// matching edge. Each new number replaces the matching neighbour point, so the two
		/// contours end up sharing the new vertices.
		/// </summary>
		public void extendLoops(IObjectBase aElement)
		{
            System.Type cStair = typeof(StairScheldue);
            if (!Utils.Common.IsInstance(Parent, cStair))
			{
                GC.KeepAlive(this);
                return;
			}

			StairScheldue aStairScheldue = (StairScheldue)Parent;
            System.Type type = typeof(IxnotecModel);
            if (!Utils.Common.IsInstance(aStairScheldue.Parent, type))
            {
                GC.KeepAlive(this);
                return;
			}

			IxnotecModel aIxnotecMod = aStairScheldue.Parent;
			LinkedList<ProjectionInfo> projections = getProjection(aElement);

			// Anything other than exactly two projections, which includes no match, leaves both
			// contours unchanged.
			if (projections.Count != 2)
            {
                GC.KeepAlive(this);
                return;
			}
            IEnumerator<ProjectionInfo> en = projections.GetEnumerator();
            while (en.MoveNext())
			{
                ProjectionInfo projection = en.Current;
				// items is the same list object as Points, so every insert changes this stair's
				// contour immediately, and the second projection sees the point inserted for the
				// first.
				List<int> items = Points;
				for (int i = 0; i < items.Count; i++)
				{
                    int p1, p2;
					if (i < (items.Count - 1))
						p1 = items[i];
					else
						p1 = items[items.Count - 1];

					if (i < (items.Count - 1))
						p2 = items[i + 1];
					else
						p2 = items[0];

					// Plain case: edge n1→n2 still exists. The new point goes between them, or is
					// appended when the edge is the closing edge from last to first. The contains
					// check keeps a point number from appearing twice.
					if (p1 == projection.n1 && p2 == projection.n2)
					{
						int newNum = aIxnotecMod.AddPoint(projection.xyz);
						replacePointNums(aElement, projection.previousN, newNum);
						if (!items.Contains(newNum))
						{
							if (i < (items.Count - 1))
							{
								items.Insert(i + 1, newNum);
							}
							else
							{
								items.Add(newNum);
							}
						}
						break;
					}

					// Case for when the first projection has already split n1→n2, so n1 is now
					// followed by the inserted point. For example, after [5,7,9] becomes
					// [5,42,7,9], a second projection on 5→7 sees p1=5 and p2=42, and checks that
					// items[2] is 7.
					if (p1 == projection.n1 && p2 != projection.n2)
					{
						if (i < (items.Count - 1))
						{
							if (items.Count > (i + 2) && items[(i + 2)] == projection.n2)
							{
								Point rp1 = aIxnotecMod.Points.Items[p1];
								Point rp2 = aIxnotecMod.Points.Items[p2];
								bool insertBefore = false;
								// Decides on which side of the already inserted point the new one
								// goes. If it is closer to n1 than the first inserted point is, it
								// goes at i+1 (between n1 and that point); otherwise it goes at
								// i+2 (just before n2).
								if (rp1.ToRevitObject().DistanceTo(projection.xyz) < rp1.ToRevitObject().DistanceTo(rp2.ToRevitObject()))
									insertBefore = true;
								
								int newNum = aIxnotecMod.AddPoint(projection.xyz);
								replacePointNums(aElement, projection.previousN, newNum);
								if (!items.Contains(newNum))
								{
									int insertIndex = (insertBefore) ? (i + 1) : (i + 2);
									items.Insert(insertIndex, newNum);
								}
							}
							else
							{
								// Case for when n2 wrapped to index 0, meaning n1→n2 was the
								// closing edge and the first insert was appended at the end. Here
								// the new point goes right after n1 or at the very end.
								if (items[0] == projection.n2)
								{
									Point rp1 = aIxnotecMod.Points.Items[p1];
									Point rp2 = aIxnotecMod.Points.Items[p2];
									bool insertBefore = false;
									if (rp1.ToRevitObject().DistanceTo(projection.xyz) < rp1.ToRevitObject().DistanceTo(rp2.ToRevitObject()))
										insertBefore = true;

									int newNum = aIxnotecMod.AddPoint(projection.xyz);
									replacePointNums(aElement, projection.previousN, newNum);
									if (!items.Contains(newNum))
									{
										if (insertBefore)
										{
											items.Insert(i + 1, newNum);
										}
										else
										{
											items.Add(newNum);
										}
									}
								}
							}
						}
						else
						{
							if (items[0] == projection.n2)
							{
								Point rp1 = aIxnotecMod.Points.Items[p1];
								Point rp2 = aIxnotecMod.Points.Items[p2];
								bool insertBefore = false;
								if (rp1.ToRevitObject().DistanceTo(projection.xyz) < rp1.ToRevitObject().DistanceTo(rp2.ToRevitObject()))
									insertBefore = true;

								int newNum = aIxnotecMod.AddPoint(projection.xyz);
								replacePointNums(aElement, projection.previousN, newNum);
								if (!items.Contains(newNum))
								{
									if (insertBefore)
									{
										items.Insert(i + 1, newNum);
									}
									else
									{
										items.Add(newNum);
									}
								}
							}
						}
					}
				}
            }

            GC.KeepAlive(this);
		}
		
		/// <summary>
		/// Replaces only the first occurrence of currentNum in the neighbour's stair points or pass
		/// or vent contour with newNum. Other element types, or a number that is absent, leave
		/// everything unchanged.
		/// </summary>
		public void replacePointNums(IObjectBase aElement, int currentNum, int newNum)
		{
			if (Utils.Common.IsInstance(aElement, typeof(Stair)))
			{
				Stair aStair = (Stair)aElement;

				for (int i = 0; i < aStair.Points.Count; i++)
				{
                    if ((aStair.Points[i] == currentNum))
					{
						aStair.Points[i] = newNum;
						break;
					}
				}

                GC.KeepAlive(this);
            }
			else if (Utils.Common.IsInstance(aElement, typeof(Pass)))
			{
				Pass aPass = (Pass)aElement;

				for (int i = 0; i < aPass.Contour.Count; i++)
				{
					if ((aPass.Contour[i] == currentNum))
					{
						aPass.Contour[i] = newNum;
						break;
					}
				}

                GC.KeepAlive(this);
            }
			else if (Utils.Common.IsInstance(aElement, typeof(VentVItem)))
			{
				VentVItem aVent = (VentVItem)aElement;

				for (int i = 0; i < aVent.Contour.Count; i++)
				{
					if ((aVent.Contour[i] == currentNum))
					{
						aVent.Contour[i] = newNum;
						break;
					}
				}
                GC.KeepAlive(this);
            }
		}
		
		/// <summary>
		/// Builds an analytical stair run or landing from this contour, registers it in the owner's
		/// stairs group and returns its DirectShape. It returns null when the parent chain is
		/// missing, Points is empty, a run is not valid, or the type is neither run nor landing.
		/// </summary>
		public virtual DirectShape ToRevitObject(FireAnalyticalModel owner)
		{
			System.Type type = typeof(StairScheldue);
			if (!Utils.Common.IsInstance(Parent, type))
			{
                GC.KeepAlive(this);
                return null;
			}

			StairScheldue aStairScheldue = (StairScheldue)Parent;
            System.Type cType = typeof(IxnotecModel);
            if (!Utils.Common.IsInstance(aStairScheldue.Parent, cType))
            {
                GC.KeepAlive(this);
                return null;
			}

			IxnotecModel aIxnotecMod = aStairScheldue.Parent;
			if (Points.Count > 0)
			{
                AnalyticalModelElementReferenceGroup groups = owner.GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.GT_STAIRS);

				IList<XYZ> points = new List<XYZ>();
				foreach (int ptNum in Points)
				{
                    points.Add(aIxnotecMod.Points.Items[ptNum].ToRevitObject());
                }

                SortedDictionary<int, StairType> stairTypes = aIxnotecMod.StairTypes.Items;
				int stairType = StairType;
				// The SortedDictionary indexer throws KeyNotFoundException if StairType or its
				// BorderType is not a key, for example the -1 set by the constructor.
				StairType aType = stairTypes[stairType];
                SortedDictionary<int, BorderType> bTypes = aIxnotecMod.BorderTypes.Items;
				int bordreType = aType.BorderType;
				BorderType bType = bTypes[bordreType];
				if (aType.Type == StairTypeSymbol.STS_RUN)
				{
                    FireAnalyticalStairRun fireAnalyticalStairs = new FireAnalyticalStairRun(points, owner);
					if ((fireAnalyticalStairs != null) && fireAnalyticalStairs.IsValid)
					{
                        // With Number 3 the name becomes "(3) " followed by the run label
                        // constant.
                        fireAnalyticalStairs.Representation.Name = string.Format("({1}) {0}", StringConstants.FLAT_TEXT_MODEL_OBJECT_TYPE_STAIRS_RUN, Number);

						fireAnalyticalStairs.UpdateEntity();

                        // When the model holds a link for this stair, it is pointed at the new
                        // analytical element's id.
                        Link t = aIxnotecMod.GetLink(this);
						if (t != null)
						{
							t.ObjectId = fireAnalyticalStairs.Id.IntegerValue;
						}

						// Сброс флага генерации. Поскольку создание аналитической модели всегда выполняется перед
						// непосредственной генерацией, установка флага приведет к пропуcку генерации объекта.
						ResultsFace.InitSchema();
						Entity entity = new Entity(ResultsFace.s_ResultsFaceEntitySchema);
						// The results-face entity is written with an empty values_storage byte
						// list as well as the flag, so no earlier results stay attached.
						entity.Set<bool>("generated", false);
						List<byte> vs = new List<byte>();
						entity.Set<IList<byte>>("values_storage", vs);
						fireAnalyticalStairs.Representation.SetEntity(entity);

						// The object is added to the stairs group before the group's entity is
						// refreshed, so the stored group data includes it.
						owner.AddObject(fireAnalyticalStairs, groups);
						groups.UpdateEntity();
                        DirectShape result = fireAnalyticalStairs.Representation;
                        GC.KeepAlive(this);
                        return result;
					}

				}
				else if (aType.Type == StairTypeSymbol.STS_LANDING)
				{
                    // Unlike the run branch, the landing is used without an IsValid check.
                    FireAnalyticalStairLanding fireAnalyticalStairs = new FireAnalyticalStairLanding(points, owner);
                    fireAnalyticalStairs.Representation.Name = string.Format("({1}) {0}",
						 StringConstants.FLAT_TEXT_MODEL_OBJECT_TYPE_STAIRS_LANDING, Number);
					fireAnalyticalStairs.UpdateEntity();

                    Link t = aIxnotecMod.GetLink(this);
					if (t != null)
					{
						t.ObjectId = fireAnalyticalStairs.Id.IntegerValue;
					}

					// Сброс флага генерации. Поскольку создание аналитической модели всегда выполняется перед
					// непосредственной генерацией, установка флага приведет к пропуcку генерации объекта.
					ResultsFace.InitSchema();
					Entity entity = new Entity(ResultsFace.s_ResultsFaceEntitySchema);
					entity.Set<bool>("generated", false);
					List<byte> vs = new List<byte>();
					entity.Set<IList<byte>>("values_storage", vs);
					fireAnalyticalStairs.Representation.SetEntity(entity);

					owner.AddObject(fireAnalyticalStairs, groups);
					groups.UpdateEntity();
					var result = fireAnalyticalStairs.Representation;
                    GC.KeepAlive(this);
                    return result;
				}
			}
            GC.KeepAlive(this);
            return null;
		}

		/// <summary>
		/// Writes "Number StairType point point ...", then whatever AppendNameComment adds, and
		/// trims the result. For example, Number 4, type 2 and points 10 11 12 give "4 2 10 11 12"
		/// plus the name and comment part.
		/// </summary>
		public override string AsString()
		{
			string result = null;
            string tmpString = $"{Number} {StairType} ";
			result += tmpString;
			for (int i = 0; i < Points.Count; i++)
			{
				tmpString = $"{Points[i]} ";
				result += tmpString;
			}

			AppendNameComment(ref result);

            // Trim drops the space that follows the last number when AppendNameComment adds
            // nothing.
            var res = result.Trim();
            GC.KeepAlive(this);
			return res;
		}
		
		/// <summary>
		/// Reverses AsString. The name and comment part is stripped first, then at least three
		/// space- or tab-separated tokens are needed: number, type and one or more points.
		/// </summary>
		public override bool Parse(string input)
		{
			ParseNameComment(ref input);
			var values = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
			
			if (values.Length > 2)
			{
				try
				{
					int index = 0;
					Number = int.Parse(values[0]);
					++index;

					StairType = int.Parse(values[1]);
					++index;

					// If a later int.Parse throws, the exception is swallowed and false is
					// returned. Number, StairType and the cleared or partly refilled Points keep
					// whatever was assigned before the bad token.
					Points.Clear();
					while (index < values.Length)
					{
						Points.Add(int.Parse(values[index]));
						++index;
					}
                    GC.KeepAlive(this);
                    return true;

				}
				catch (Exception)
				{
				}
			}
			return false;
		}
		public override LinkObjectType GetLinkObjectType()
		{
			return LinkObjectType.LOT_STAIR;
		}
		/// <summary>
		/// Returns each pass in the model that has at least one contour edge, including the closing
		/// edge, with both ends among this stair's point numbers. Order follows the model's pass
		/// dictionary.
		/// </summary>
		public LinkedList<Pass> getConnectedPasses()
		{
			var result = new LinkedList<Pass>();
            System.Type type = typeof(StairScheldue);
			if (Utils.Common.IsInstance(Parent, type))
			{
				StairScheldue aStairScheldue = (StairScheldue)Parent;
                System.Type disType = typeof(IxnotecModel);
                if (Utils.Common.IsInstance(aStairScheldue.Parent, disType))
				{
                    IxnotecModel aIxnotecMod = aStairScheldue.Parent;
                    foreach (var pair in aIxnotecMod.Passes.Items)
					{
                        for (var i = 0; i < pair.Value.Contour.Count; i++)
						{
                            int point = pair.Value.Contour[i];
                            int point2;
							if (i == (pair.Value.Contour.Count - 1))
								point2 = pair.Value.Contour[0];
							else
								point2 = pair.Value.Contour[i + 1];
							// Only membership is checked, not adjacency in this stair's list. The
							// break adds each pass at most once.
							if (Points.Contains(point) && Points.Contains(point2))
							{
								result.AddLast(pair.Value);
								break;
							}
						}
                    }
				}
			}
            GC.KeepAlive(this);

			return result;
		}

		/// <summary>
		/// Builds a stair from a Revit landing's analytical geometry and adds it to owner.Stairs
		/// under a fresh number. Null is returned for null input, a missing owner or empty
		/// geometry.
		/// </summary>
		public static Stair Create(StairsLanding landingElement, IxnotecModel owner)
		{
			if (landingElement == null)
				return null;

            System.Type type = typeof(IxnotecModel);
            if (!Utils.Common.IsInstance(owner, type))
				return null;

			// The border type and landing stair type are registered before the geometry is
			// checked, so they are added even when null is returned.
			int borderId = owner.AddBorderType(BorderSymbol.BS_FLOOR_EDGE_FENCING, 0, 1.0, 0.0, new List<double>());
			int stairType = owner.AddLandingStairType(0, borderId);

			ElementId additionalPosition = ElementId.InvalidElementId;
			Transform currentTransform = Transform.Identity;
            List<GeometryObject> properArg = AnalyticalStair.GetLandingAnalyticalGeometry(landingElement, currentTransform, additionalPosition);

			if (properArg != null && properArg.Count > 0)
			{
				string comment = string.Empty;
                Parameter comParam = landingElement.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);
				if (comParam != null)
				{
					comment = comParam.AsString();
					if (comment == null)
						comment = string.Empty;
				}
				// Line breaks in the instance comment are collapsed to spaces, so the comment
				// stays on one text line.
				comment = comment.Replace("\r\n", " ");
                List<RevitID> points = new List<int>();
                foreach (var geom in properArg)
				{
					if (geom.GetType() == typeof(Solid))
					{
                        Solid solid = (Solid)geom;
						// The inner and outer breaks limit each solid to its first face and that
						// face's first edge loop.
						foreach (Face face in solid.Faces)
						{
                            IList<CurveLoop> loops = face.GetEdgesAsCurveLoops();
							foreach (CurveLoop curves in loops)
							{
								foreach (Curve curve in curves)
								{
									foreach (XYZ face1 in curve.Tessellate())
									{
                                        // Tessellated vertices are added to the model point table.
                                        // The returned numbers are kept in first-seen order
                                        // without repeats, and that order forms the contour.
                                        var point3 = owner.AddPoint(face1);
										if (!points.Contains(point3))
											points.Add(point3);
									}
								}
								break;
							}
							break;
						}
					}
				}

                Stair stair = new Stair();
				stair.m_stairType = stairType;
				stair.m_points = points;
				stair.Parent = owner.Stairs;
				// Numbering starts at count+1 and steps up past used keys. With keys {1,2,4}, the
				// count of 3 gives 4, which is taken, so 5 is used.
				stair.Number = owner.Stairs.Items.Count + 1;
				while (owner.Stairs.Items.ContainsKey(stair.Number))
					++stair.Number;
				stair.Name = " "; // Имя обязательно должно быть непустым!
				stair.Comment = comment;

				var mappingService = ServiceProvider.Instance.GetService<MappingService>();
				// With a valid mapping service, a classifier code is looked up by the element's
				// name and then by its comment. When one is found, the comment is replaced by that
				// code's property string keyed by "_" plus the code.
				if (mappingService.IsValid())
				{
					int clCodeId = mappingService.GetClaccificatorCodeId(landingElement.Name);
					if (clCodeId < 0)
					{
						// try comment
						clCodeId = mappingService.GetClaccificatorCodeId(comment);
					}
					if (clCodeId < 0)
					{
						stair.Comment = comment.Replace("\r\n", " ");
					}
					else
					{
                        string code = mappingService.GetCode(clCodeId);
                        stair.Comment = mappingService.GetPropertiesStringById(clCodeId, string.Format("_{0}", code));
					}
                }

				owner.Stairs.Items.Add(stair.Number, stair);
				return stair;
			}

            return null;
		}

		/// <summary>
		/// Same flow as the landing overload, with a run stair type and a different choice of face.
		/// </summary>
		public static Stair Create(StairsRun runElement, IxnotecModel owner)
		{
			if (runElement == null)
				return null;

            System.Type type = typeof(IxnotecModel);
            if (!Utils.Common.IsInstance(owner, type))
				return null;

			int borderId = owner.AddBorderType(BorderSymbol.BS_FLOOR_EDGE_FENCING, 0, 1.0, 0.0, new List<double>());
			// The run type is registered with tread-size parameters and a value of 200/1000, which
			// is 0.2.
			int stairType = owner.AddRunStairType(0, borderId, StairRunParamsType.SRPT_TREAD_SIZE, 200.0/1000.0);

			ElementId additionalPosition = ElementId.InvalidElementId;
			Transform currentTransform = Transform.Identity;
            List<GeometryObject> geom = 
					AnalyticalStair.GetRunAnalyticalGeometry(runElement, currentTransform, additionalPosition);

			if (geom != null && geom.Count > 0)
			{
				string comment = string.Empty;
                Parameter comParam = runElement.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);
				if (comParam != null)
				{
					comment = comParam.AsString();
					if (comment == null)
						comment = string.Empty;
				}
				comment = comment.Replace("\r\n", " ");
                List<RevitID> points = new List<int>();
                foreach (var geometry in geom)
				{
					if (geometry.GetType() == typeof(Solid))
					{
                        Solid aSolid = (Solid)geometry;
						foreach (Face face in aSolid.Faces)
						{
                            // The normal is taken at UV (0,0). Faces whose normal is almost +Z or
                            // -Z (top and bottom) are skipped, so the contour comes from the first
                            // side face.
                            var faceNormal = face.ComputeNormal(new UV(0.0, 0.0)).Normalize();
							if (!faceNormal.IsAlmostEqualTo(XYZ.BasisZ.Negate()) &&
									!faceNormal.IsAlmostEqualTo(XYZ.BasisZ))
							{
                                IList<CurveLoop> loops = face.GetEdgesAsCurveLoops();
								foreach (CurveLoop curves in loops)
								{
									foreach (Curve curve in curves)
									{
										foreach (XYZ line in curve.Tessellate())
										{
                                            var pNumber = owner.AddPoint(line);
											if (!points.Contains(pNumber))
												points.Add(pNumber);
										}
									}
									break;
								}
								break;
							}
						}
					}
				}

				Stair stair = new Stair();
				stair.m_stairType = stairType;
				stair.m_points = points;
				stair.Parent = owner.Stairs;
				stair.Number = owner.Stairs.Items.Count + 1;
				while (owner.Stairs.Items.ContainsKey(stair.Number))
					++stair.Number;
				stair.Name = " "; // Имя обязательно должно быть непустым!
				stair.Comment = comment;

				var mappingService = ServiceProvider.Instance.GetService<MappingService>();
				if (mappingService.IsValid())
				{
					int clCodeId = mappingService.GetClaccificatorCodeId(runElement.Name);
					if (clCodeId < 0)
					{
						// try comment
						clCodeId = mappingService.GetClaccificatorCodeId(comment);
					}
					if (clCodeId < 0)
					{
						stair.Comment = comment.Replace("\r\n", " ");
					}
					else
					{
						string code = mappingService.GetCode(clCodeId);
                        stair.Comment = mappingService.GetPropertiesStringById(clCodeId, string.Format("_{0}", code));
					}
                }

				// Add throws on a duplicate key, and the while loop above rules that out.
				owner.Stairs.Items.Add(stair.Number, stair);
				return stair;
			}
			return null;
		}

		/// <summary>
		/// The given list is stored as-is, not copied, so later changes by the caller show up in
		/// Points. Parent and Number are left unset, so the geometric methods return empty results
		/// until Parent is assigned.
		/// </summary>
		public static Stair Create(int stairtype, List<int> points)
		{
			var stair = new Stair();
			stair.m_stairType = stairtype;
			stair.m_points = points;
			return stair;
		}

		/// <summary>
		/// Gives a stair with type -1 and an empty point list, typically to be filled by Parse.
		/// </summary>
		public static Stair Create()
		{
			return new Stair();
		}
		
		/// <summary>
		/// Key into the model's StairTypes, used by ToRevitObject to choose between run and
		/// landing.
		/// </summary>
		public int StairType {
			get {
				return m_stairType;
			}
			set {
				m_stairType = value;
			}
		}
		
		/// <summary>
		/// Ordered point numbers that index into the model's Points.Items, closed from last back to
		/// first. extendLoops and replacePointNums change this list in place.
		/// </summary>
		public List<int> Points {
			get {
				return m_points;
			}
			set {
				m_points = value;
			}
		}
		
		
		private int m_stairType;
		private List<int> m_points;
	}
}
