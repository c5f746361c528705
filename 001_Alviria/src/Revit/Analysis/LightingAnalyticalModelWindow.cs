/*
 * Lighting-analysis wrapper for a window, built from a curtain-wall cell group, from a window
 * instance with its analytical geometry, or from an existing DirectShape. UpdateEntity classifies
 * the window as type 1 or 2 from its glazing reflectance, but only when the instance has connected
 * rooms. SetParameters writes tag, title, object type, material and phase parameters using
 * settings from the owning model. AddSurroundingElementsToModel records the host's faces that
 * point the way the window faces into a map shared through those settings. IsNormalized checks the
 * rooms behind the associated room shells.
 */
namespace Alviria.Revit.Analysis
{
	public class LightingAnalyticalModelWindow : AnalyticalWindow
	{
		/// <summary>
		/// Needed for curtain wall opening
		/// </summary>
		public LightingAnalyticalModelWindow(Autodesk.Revit.DB.Wall parentCurtainWall, Alviria.Analysis.CurtainWalls.AnalyticalCurtainCellGroup analyticalCurtainCellGroup, LightingAnalyticalModel owner)
			:
				base(parentCurtainWall, analyticalCurtainCellGroup, owner)
		{
		}
		public LightingAnalyticalModelWindow(Autodesk.Revit.DB.FamilyInstance parentWindow, System.Collections.Generic.List<Autodesk.Revit.DB.GeometryObject> analyticalGeometry, LightingAnalyticalModel owner)
			:
				base(parentWindow, analyticalGeometry, owner)
		{
		}
		public LightingAnalyticalModelWindow(Autodesk.Revit.DB.DirectShape directShape, LightingAnalyticalModel owner)
			:
				base(directShape, owner)
		{
		}
		/// <summary>
		/// Reflectance below the configured default coefficient gives type 2, otherwise type 1.
		/// With no positive glazing reflectance, GetGlazingReflection returns 0.1, so the result
		/// then depends on how 0.1 compares with that coefficient.
		/// </summary>
		public int GetWindowTypeByGlazing()
		{
			int result;

			result = GetGlazingReflection() < Alviria.Revit.Utils.Configuration.WindowDefaultReflectanceCoef ? 2 : 1;

			System.GC.KeepAlive(this);
			return result;
		}
		/// <summary>
		/// Asks MaterialAnalyzer about the parent instance and uses its glazing reflectance only
		/// when it is above zero. A missing parent, a parent that is not exactly a FamilyInstance,
		/// or a reflectance of zero or below all fall back to 0.1.
		/// </summary>
		public double GetGlazingReflection()
		{
			double result;

			var element = m_Document.GetElement(m_ParentId);
			if(element != null && element.GetType() == typeof(Autodesk.Revit.DB.FamilyInstance))
			{
				var material = new Alviria.Revit.Analysis.MaterialAnalyzer().Analyze(element);
				if(material.GlazingReflectance > 0)
				{
					result = material.GlazingReflectance;
					System.GC.KeepAlive(this);
					return result;
				}
			}
			result = 0.1;
			System.GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Collects planar glazing faces paired with their materials for the parent instance, or
		/// returns an empty list when the parent is missing or not exactly a FamilyInstance.
		/// </summary>
		private System.Collections.Generic.List<System.Tuple<Autodesk.Revit.DB.Face, Autodesk.Revit.DB.Material>> GetGlazingFacesMap()
		{
			var list = new System.Collections.Generic.List<System.Tuple<Autodesk.Revit.DB.Face, Autodesk.Revit.DB.Material>>();
			var document = DirectShape.Document;
			var element = document.GetElement(m_ParentId);
			if(element != null && element.GetType() == typeof(Autodesk.Revit.DB.FamilyInstance))
			{
				list.AddRange(GetGlazingFacesMap((Autodesk.Revit.DB.FamilyInstance)element));
			}

			System.GC.KeepAlive(this);
			return list;
		}
		/// <summary>
		/// Only window and door categories are searched, and the same filter applies again to each
		/// subcomponent on recursion. A face qualifies when it is planar and its material's
		/// rendering asset has a property named glazing_reflectance. Nested geometry instances are
		/// expanded through GetInstanceGeometry, and top-level solids are read directly.
		/// </summary>
		private System.Collections.Generic.List<System.Tuple<Autodesk.Revit.DB.Face, Autodesk.Revit.DB.Material>> GetGlazingFacesMap(Autodesk.Revit.DB.FamilyInstance familyInstance)
		{
			var result = new System.Collections.Generic.List<System.Tuple<Autodesk.Revit.DB.Face, Autodesk.Revit.DB.Material>>();

			if(familyInstance.Category != null)
			{
				if(familyInstance.Category.Id.IntegerValue == (int)Autodesk.Revit.DB.BuiltInCategory.OST_Windows ||
					familyInstance.Category.Id.IntegerValue == (int)Autodesk.Revit.DB.BuiltInCategory.OST_Doors)
				{
					var doc = familyInstance.Document;
					// Geometry is requested with references computed, so the faces returned carry
					// Reference objects.
					var option = new Autodesk.Revit.DB.Options();
					option.ComputeReferences = true;
					var geometryElement = familyInstance.get_Geometry(option);
					if(geometryElement != null)
					{
						foreach(var geometryObject in geometryElement)
						{
							if(geometryObject.GetType() == typeof(Autodesk.Revit.DB.GeometryInstance))
							{
								var instanceGeometry = ((Autodesk.Revit.DB.GeometryInstance)geometryObject).GetInstanceGeometry();
								foreach(var instanceObject in instanceGeometry)
								{
									if(instanceObject.GetType() == typeof(Autodesk.Revit.DB.Solid))
									{
										foreach(Autodesk.Revit.DB.Face face in ((Autodesk.Revit.DB.Solid)instanceObject).Faces)
										{
											if(face.GetType() == typeof(Autodesk.Revit.DB.PlanarFace))
											{
												var materialId = face.MaterialElementId;
												var elem = doc.GetElement(materialId);
												if(elem != null)
												{
													var mat = (Autodesk.Revit.DB.Material)elem;
													var appearanceAsset = doc.GetElement(mat.AppearanceAssetId);
													if(appearanceAsset != null)
													{
														var asset = ((Autodesk.Revit.DB.AppearanceAssetElement)appearanceAsset).GetRenderingAsset();
														if(asset != null)
														{
															var property = asset.FindByName("glazing_reflectance");
															if(property != null)
															{
																result.Add(System.Tuple.Create(face, mat));
															}
														}
													}

												}
											}
										}
									}
								}
							}
							else if(geometryObject.GetType() == typeof(Autodesk.Revit.DB.Solid))
							{
								// Solids that sit directly in the element's geometry get the same
								// planar-face and glazing-property test as those inside geometry
								// instances.
								foreach(Autodesk.Revit.DB.Face face in ((Autodesk.Revit.DB.Solid)geometryObject).Faces)
								{
									if(face.GetType() == typeof(Autodesk.Revit.DB.PlanarFace))
									{
										var materialId = face.MaterialElementId;
										var elem = doc.GetElement(materialId);
										if(elem != null)
										{
											var mat = (Autodesk.Revit.DB.Material)elem;
											var appearanceAsset = doc.GetElement(mat.AppearanceAssetId);
											if(appearanceAsset != null)
											{
												var asset = ((Autodesk.Revit.DB.AppearanceAssetElement)appearanceAsset).GetRenderingAsset();
												if(asset != null)
												{
													var property = asset.FindByName("glazing_reflectance");
													if(property != null)
													{
														result.Add(System.Tuple.Create(face, mat));
													}
												}
											}

										}
									}
								}
							}
						}
					}
					// Nested family instances such as sub-panels are walked recursively, and their
					// matching faces are appended after the parent's.
					foreach(Autodesk.Revit.DB.ElementId id in familyInstance.GetSubComponentIds())
					{
						var fI = doc.GetElement(id);
						if(fI.GetType() == typeof(Autodesk.Revit.DB.FamilyInstance))
						{
							result.AddRange(GetGlazingFacesMap((Autodesk.Revit.DB.FamilyInstance)fI));
						}
					}
				}
			}
			System.GC.KeepAlive(this);
			return result;
		}


		/// <summary>
		/// For the parent window's host, gathers references to every face whose normal at UV (0,0)
		/// is almost equal to the window's facing orientation, and stores them in
		/// ExternalShellObjectsMap keyed by the host id. The map check means a host shared by
		/// several windows is scanned only once, by whichever window gets there first. The HashSet
		/// drops duplicate references within one host.
		/// </summary>
		public void AddSurroundingElementsToModel()
		{
			LightingModelParameters param = ((LightingAnalyticalModel)_owner).GetParameters();
			var document = DirectShape.Document;
			var elem = document.GetElement(m_ParentId);
			if(elem != null)
			{
				if(elem.GetType() == typeof(Autodesk.Revit.DB.FamilyInstance))
				{
					Autodesk.Revit.DB.FamilyInstance familyInstance = (Autodesk.Revit.DB.FamilyInstance)elem;
					var host = familyInstance.Host;
					if(!param.ExternalShellObjectsMap.ContainsKey(host.Id))
					{
						var option = new Autodesk.Revit.DB.Options();
						option.ComputeReferences = true;
						var faceRefs = new System.Collections.Generic.HashSet<Autodesk.Revit.DB.Reference>();
						var geometryElement = host.get_Geometry(option);
						foreach(Autodesk.Revit.DB.GeometryObject obj in geometryElement)
						{
							if(obj.GetType() != typeof(Autodesk.Revit.DB.Face))
							{
								// Objects whose type is Face, or whose type derives directly from
								// Face, skip this branch and reach the face test below. Solids and
								// geometry instances are handled here and then skipped with
								// continue.
								if(obj.GetType().BaseType != typeof(Autodesk.Revit.DB.Face))
								{
									if(obj.GetType() == typeof(Autodesk.Revit.DB.Solid))
									{
										foreach(Autodesk.Revit.DB.Face faceobj in ((Autodesk.Revit.DB.Solid)obj).Faces)
										{
											// The normal is sampled only at UV (0,0), so on a
											// curved face only that point's direction decides
											// whether it matches.
											if(faceobj.ComputeNormal(Autodesk.Revit.DB.UV.Zero).IsAlmostEqualTo(familyInstance.FacingOrientation))
											{
												faceRefs.Add(faceobj.Reference);
											}
										}
									}
									else if(obj.GetType() == typeof(Autodesk.Revit.DB.GeometryInstance))
									{
										foreach(Autodesk.Revit.DB.GeometryObject objinst in ((Autodesk.Revit.DB.GeometryInstance)obj).GetInstanceGeometry())
										{
											if(objinst.GetType() != typeof(Autodesk.Revit.DB.Face))
											{
												if(objinst.GetType().BaseType != typeof(Autodesk.Revit.DB.Face))
												{
													if(objinst.GetType() == typeof(Autodesk.Revit.DB.Solid))
													{
														foreach(Autodesk.Revit.DB.Face faceobj in ((Autodesk.Revit.DB.Solid)objinst).Faces)
														{
															if(faceobj.ComputeNormal(Autodesk.Revit.DB.UV.Zero).IsAlmostEqualTo(familyInstance.FacingOrientation))
															{
																faceRefs.Add(faceobj.Reference);
															}
														}
													}
													// Non-face instance objects have been handled, so
													// they must not reach the cast to Face below.
													continue;
												}
											}
											if(((Autodesk.Revit.DB.Face)objinst).ComputeNormal(Autodesk.Revit.DB.UV.Zero).IsAlmostEqualTo(familyInstance.FacingOrientation))
											{
												faceRefs.Add(((Autodesk.Revit.DB.Face)objinst).Reference);
											}

										}
									}
									continue;
								}
							}
							var face = (Autodesk.Revit.DB.Face)obj;
							if(face.ComputeNormal(Autodesk.Revit.DB.UV.Zero).IsAlmostEqualTo(familyInstance.FacingOrientation))
							{
								faceRefs.Add(face.Reference);
							}
						}
						// The entry is added even when no faces matched, so an empty set still
						// marks the host as processed.
						param.ExternalShellObjectsMap.Add(host.Id, faceRefs);
					}
				}
			}
			System.GC.KeepAlive(this);
		}
		
		/// <summary>
		/// Returns true as soon as any associated room shell leads to a valid
		/// LightingAnalyticalModelRoom with Normalizing equal to 1. No shells, or no such room,
		/// gives false.
		/// </summary>
		public bool IsNormalized()
		{
			var tuples = GetAssociatedAnalyticalRoomShells();
			if(tuples.Count > 0)
			{
				foreach(var tuple in tuples)
				{
					var analyticalRoom = tuple.Item1.GetAssociatedAnalyticalRoom();
					if(analyticalRoom != null && analyticalRoom.IsValid && analyticalRoom.isInstance(typeof(LightingAnalyticalModelRoom)))
					{
						if(((LightingAnalyticalModelRoom)analyticalRoom).Normalizing == 1)
						{
							System.GC.KeepAlive(this);
							return true;
						}
					}

				}
			}
			return false;
		}


		public void SetParameters()
		{
			LightingModelParameters param = ((LightingAnalyticalModel)_owner).GetParameters();
			var document = DirectShape.Document;
			var elem = document.GetElement(m_ParentId);
			if(elem != null)
			{
				if(elem.GetType() == typeof(Autodesk.Revit.DB.FamilyInstance))
				{
					Autodesk.Revit.DB.FamilyInstance aux = (Autodesk.Revit.DB.FamilyInstance)elem;
					Autodesk.Revit.DB.Parameter mark = aux.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.ALL_MODEL_MARK);
					if(mark != null)
					{
						var tag = mark.AsString();
						SetParameter(StringConstants.SolarisTagParameterName, tag);
					}
					var title = aux.Symbol.Name;
					SetParameter(StringConstants.SolarisTitleParameterName, title);
				}
				else
				{
					var title = elem.Name;
					SetParameter(StringConstants.SolarisTitleParameterName, title);
				}
			}
			var objstring = AnalyticalObjectTypeString.GetString(m_AnalyticalType);
			SetParameter(StringConstants.SolarisObjectTypeParameterName, objstring);
			// The window material string always writes 0 for its first field. A negative
			// transmittance is replaced by 97, and negative direct reflection or scattering by 0.
			// When material analysis is off, or the parent is missing or not exactly a
			// FamilyInstance, the fixed string 0,0,97,0 is used.
			if(param.MaterialAnalysis)
			{
				if(elem != null && elem.GetType() == typeof(Autodesk.Revit.DB.FamilyInstance))
				{
					var material = new Alviria.Revit.Analysis.MaterialAnalyzer().Analyze(elem);
					var parameterValue = string.Format(
																						"{0},{1},{2},{3}",
																						0,
																						material.DirectReflection < 0 ? 0 : material.DirectReflection,
																						material.Transmittance < 0 ? 97 : material.Transmittance,
																						material.Scattering < 0 ? 0 : material.Scattering
																						);
					SetParameter(StringConstants.LAMatParameterName, parameterValue);
				}
				else
				{
					SetParameter(StringConstants.LAMatParameterName, "0,0,97,0");
				}
			}
			else
			{
				SetParameter(StringConstants.LAMatParameterName, "0,0,97,0");
			}
			// Creation phase is always set; a demolition phase id of -1 leaves the demolished
			// phase unset.
			SetParameter(Autodesk.Revit.DB.BuiltInParameter.PHASE_CREATED, new Autodesk.Revit.DB.ElementId(param.CreationPhaseId));
			if(param.DemolitionPhaseId != -1)
			{
				SetParameter(Autodesk.Revit.DB.BuiltInParameter.PHASE_DEMOLISHED, new Autodesk.Revit.DB.ElementId(param.DemolitionPhaseId));
			}
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// After the base update, stores a WindowType integer property, but only when the parent is
		/// exactly a FamilyInstance.
		/// </summary>
		public override void UpdateEntity()
		{
			base.UpdateEntity();
			var document = DirectShape.Document;
			var elem = document.GetElement(m_ParentId);
			if(elem != null)
			{
				if(elem.GetType() == typeof(Autodesk.Revit.DB.FamilyInstance))
				{
					Autodesk.Revit.DB.FamilyInstance familyInstance = (Autodesk.Revit.DB.FamilyInstance)elem;
					// Defaults to 1, and only windows with at least one connected room are
					// classified from their glazing, so a window with no connected rooms stays
					// type 1.
					var windowtype = 1;
					if(GetConnectedRooms(familyInstance).Count > 0)
					{
						windowtype = GetWindowTypeByGlazing();
					}
					SetIntProperty("WindowType", windowtype);
				}
			}
		}
	}
}
