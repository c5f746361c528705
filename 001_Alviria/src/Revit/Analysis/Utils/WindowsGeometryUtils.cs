using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Visual;
using System;
using System.Collections.Generic;

namespace Alviria.Revit.Analysis.Utils
{
	internal class WindowsGeometryUtils
	{
		// These methodes are used to find the glass material of a window family instance
		// and get the faces that has the glass material

		private static List<ElementId> GetMaterialsFromGeometry(GeometryElement geometry)
		{
			List<ElementId> materialIds = new List<ElementId>();
			if (geometry != null)
			{
				foreach (GeometryObject geoObj in geometry)
				{
					if (geoObj.GetType() == typeof(Solid))
					{
						foreach (Face face in ((Solid)geoObj).Faces)
						{
							ElementId materialId = face.MaterialElementId;
							if (materialId != ElementId.InvalidElementId && !materialIds.Contains(materialId))
							{
								materialIds.Add(materialId);
							}
						}
					}
					else if (geoObj.GetType() == typeof(GeometryInstance))
					{
						List<ElementId> symbolGeometryMaterialIds = GetMaterialsFromGeometry(((GeometryInstance)geoObj).GetSymbolGeometry());
						foreach (ElementId symbolGeoMatId in symbolGeometryMaterialIds)
						{
							if (symbolGeoMatId != ElementId.InvalidElementId && !materialIds.Contains(symbolGeoMatId))
							{
								materialIds.Add(symbolGeoMatId);
							}
						}
					}
				}
			}

			return materialIds;
		}
		public static List<ElementId> GetAllGlassProjectionMaterialIds(FamilyInstance instance)
		{
			List<ElementId> result = new List<ElementId>();
			if (instance != null)
			{
				Family family = instance.Symbol.Family; // get family from window instance
				Document familyDocument = instance.Document.EditFamily(family); // edit family
				if (familyDocument != null)
				{
					// window glass
					using (FilteredElementCollector windowGlassCollector = new FilteredElementCollector(familyDocument))
					{
						foreach (Element windowGlass in windowGlassCollector.WhereElementIsNotElementType().OfCategory(BuiltInCategory.OST_WindowsGlassProjection).ToElements())
						{
							GeometryElement geometry = windowGlass.get_Geometry(new Options());
							if (geometry != null)
							{
								foreach (ElementId materialId in GetMaterialsFromGeometry(geometry))
								{
									if (materialId != ElementId.InvalidElementId && !result.Contains(materialId))
									{
										result.Add(materialId);
									}
								}
							}
						}
					}

					// door glass
					using (FilteredElementCollector doorGlassCollector = new FilteredElementCollector(familyDocument))
					{
						foreach (Element doorGlass in doorGlassCollector.WhereElementIsNotElementType().OfCategory(BuiltInCategory.OST_DoorsGlassProjection).ToElements())
						{
							GeometryElement geometry = doorGlass.get_Geometry(new Options());
							if (geometry != null)
							{
								foreach (ElementId materialId in GetMaterialsFromGeometry(geometry))
								{
									if (materialId != ElementId.InvalidElementId && !result.Contains(materialId))
									{
										result.Add(materialId);
									}
								}
							}
						}
					}

					// nested windows
					using (FilteredElementCollector nestedWindowCollector = new FilteredElementCollector(familyDocument))
					{
						foreach (Element nestedFamily in nestedWindowCollector.WhereElementIsNotElementType().OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Windows).ToElements())
						{
							foreach (ElementId materialId in GetAllGlassProjectionMaterialIds((FamilyInstance)nestedFamily))
							{
								if (materialId != ElementId.InvalidElementId && !result.Contains(materialId))
								{
									result.Add(materialId);
								}
							}
						}
					}

					// nested doors
					using (FilteredElementCollector nestedDoorCollector = new FilteredElementCollector(familyDocument))
					{
						foreach (Element nestedFamily in nestedDoorCollector.WhereElementIsNotElementType().OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Doors).ToElements())
						{
							foreach (ElementId materialId in GetAllGlassProjectionMaterialIds((FamilyInstance)nestedFamily))
							{
								if (materialId != ElementId.InvalidElementId && !result.Contains(materialId))
								{
									result.Add(materialId);
								}
							}
						}
					}
					familyDocument.Close(false);
				}
			}
			return result;
		}
		public static List<Face> GetGlassFaces(Document document, GeometryElement geometry, List<ElementId> materialIds, XYZ faceDirection)
		{
			List<Face> glassFaces = new List<Face>();
			if (geometry != null)
			{
				foreach (GeometryObject geoObj in geometry)
				{
					if (geoObj.GetType() == typeof(Solid))
					{
						foreach (Face face in ((Solid)geoObj).Faces) // surface iteration
						{
							// Curved surfaces might have normals that (to begin with) are parallel, but move away from each other.
							if (face.ComputeNormal(UV.Zero).IsAlmostEqualTo(faceDirection))
							{
								Element elem = document.GetElement(face.MaterialElementId); // get material for surface
								if (elem != null)
								{
									foreach (ElementId id in materialIds) // check if it is the correct material
									{
										Element elem2 = document.GetElement(id); // material id to material
										if (elem2 != null)
										{
											string matName = elem.Name;
											if (elem2.Name == matName)
											{
												glassFaces.Add(face); // if material is glass and direction is correct, add. For now this does not work for curved faces. It is assumed that any surface with a normal is uniform.
											}
										}
									}
								}
							}
						}
					}
					else if (geoObj.GetType() == typeof(GeometryInstance))
					{
						GeometryElement instanceGeometry = ((GeometryInstance)geoObj).GetInstanceGeometry();
						glassFaces.AddRange(GetGlassFaces(document, instanceGeometry, materialIds, faceDirection));
					}
				}
			}
			return glassFaces;
		}
		public static List<Face> GetGlassFacesByGlazingReflectance(Element element, XYZ faceDirection)
		{
			List<Face> glassFaces = new List<Face>();

			Document document = element.Document;

			GeometryElement geomElem = element.get_Geometry(new Options() { ComputeReferences = true });
			if (geomElem != null)
			{
				foreach (GeometryObject geoObj in geomElem)
				{
					if (geoObj.GetType() == typeof(GeometryInstance)) // this should only apply to CURTAINWALL elements (CurtaWallPanels or CurtaWallMullions)
					{
						foreach (GeometryObject geoObj2 in ((GeometryInstance)geoObj).GetInstanceGeometry()) // not all of these will be Solids (e.g. mullions). 
						{
							if (geoObj2.GetType() == typeof(Solid))
							{
								foreach (Face face in ((Solid)geoObj2).Faces)
								{
									// if the face points in the same direction as the requested face direction
									if (face.GetType() == typeof(PlanarFace) && ((PlanarFace)face).FaceNormal.IsAlmostEqualTo(faceDirection))
									{
										// get the material element id belonging to the surface
										ElementId matGlassId = face.MaterialElementId;
										// check if the material is defined in the current revit model
										Element matGlass = document.GetElement(matGlassId);
										if (matGlass != null)
										{// ignore the face if it does not have a material assigned to it
											Material materialGlass = (Material)matGlass;
											// get the element belonging to the appearance asset ID of the material
											Element aaElemGlass = document.GetElement(materialGlass.AppearanceAssetId);
											if (aaElemGlass != null)
											{
												// get the rendering asset belonging to the appearanceAssetElement
												Asset renderingAssetGlass = ((AppearanceAssetElement)aaElemGlass).GetRenderingAsset();
												if (renderingAssetGlass != null)
												{
													// the rendering asset must have the glazing reflectance property, which indicates that this is a glass material
													if (renderingAssetGlass.FindByName("glazing_reflectance") != null)
													{
														glassFaces.Add(face);
													}
												}
											}
										}
									}
								}
							}
						}
					}
					else if (geoObj.GetType() == typeof(Solid))
					{// similar as above, except this time we're only dealing with a solid not a geoInst that might contain multiple solids.
						foreach (Face elemFace in ((Solid)geoObj).Faces)
						{
							if (elemFace.GetType() == typeof(PlanarFace) && ((PlanarFace)elemFace).FaceNormal.IsAlmostEqualTo(faceDirection))
							{
								ElementId matGlassId = elemFace.MaterialElementId;
								Element matGlass = document.GetElement(matGlassId);
								if (matGlass != null)
								{
									Material materialGlass = (Material)matGlass;
									// get the element belonging to the appearance asset ID of the material
									Element aaElemGlass = document.GetElement(materialGlass.AppearanceAssetId);
									if (aaElemGlass != null)
									{
										// get the rendering asset belonging to the appearanceAssetElement
										Asset renderingAssetGlass = ((AppearanceAssetElement)aaElemGlass).GetRenderingAsset();
										if (renderingAssetGlass != null)
										{
											// the rendering asset must have the glazing reflectance property, which indicates that this is a glass material
											if (renderingAssetGlass.FindByName("glazing_reflectance") != null)
											{
												glassFaces.Add(elemFace);
											}
										}
									}
								}
							}
						}
					}
				}
			}

			// also loop over instances / subcomponents, particularly for mullion case in curtain walls
			if (element.GetType() == typeof(FamilyInstance) || element.GetType().BaseType == typeof(FamilyInstance))
			{
				foreach (ElementId subElemId in ((FamilyInstance)element).GetSubComponentIds())
				{
					Element subElem = document.GetElement(subElemId);
					if (subElem.GetType() == typeof(FamilyInstance))
					{
						glassFaces.AddRange(GetGlassFacesByGlazingReflectance(subElem as FamilyInstance, faceDirection));
					}
				}
			}

			return glassFaces;
		}
		public static List<Solid> GetGlassSolidsByGlazingReflectance(FamilySymbol element)
		{
			List<Solid> glassSolids = new List<Solid>();

			Document document = element.Document;

			GeometryElement geomElem = element.get_Geometry(new Options() { ComputeReferences = true });
			if (geomElem != null)
			{
				foreach (GeometryObject geoObj in geomElem)
				{
					// Layers are solids
					if (geoObj.GetType() == typeof(GeometryInstance)) // this should only apply to CURTAINWALL elements (CurtaWallPanels or CurtaWallMullions)
					{
						foreach (GeometryObject geoObj2 in ((GeometryInstance)geoObj).GetInstanceGeometry())
						{
							if (geoObj2.GetType() == typeof(Solid))
							{
								foreach (Face elemFace in ((Solid)geoObj2).Faces)
								{
									ElementId matGlassId = elemFace.MaterialElementId;
									Element matGlass = document.GetElement(matGlassId);
									if (matGlass != null)
									{
										Material materialGlass = (Material)matGlass;
										// get the element belonging to the appearance asset ID of the material
										Element aaElemGlass = document.GetElement(materialGlass.AppearanceAssetId);
										if (aaElemGlass != null)
										{
											// get the rendering asset belonging to the appearanceAssetElement
											Asset renderingAssetGlass = ((AppearanceAssetElement)aaElemGlass).GetRenderingAsset();

											if (renderingAssetGlass != null)
											{
												// the rendering asset must have the glazing reflectance property, which indicates that this is a glass material
												if (renderingAssetGlass.FindByName("glazing_reflectance") != null)
												{
													glassSolids.Add((Solid)geoObj2);
													break;
												}
											}
										}
									}
								}
							}
						}
					}
					else if (geoObj.GetType() == typeof(Solid))
					{
						foreach (Face elemFace in ((Solid)geoObj).Faces)
						{
							ElementId matGlassId = elemFace.MaterialElementId;
							Element matGlass = document.GetElement(matGlassId);
							if (matGlass != null)
							{
								Material materialGlass = (Material)matGlass;
								// get the element belonging to the appearance asset ID of the material
								Element aaElemGlass = document.GetElement(materialGlass.AppearanceAssetId);
								if (aaElemGlass != null)
								{
									// get the rendering asset belonging to the appearanceAssetElement
									Asset renderingAssetGlass = ((AppearanceAssetElement)aaElemGlass).GetRenderingAsset();

									if (renderingAssetGlass != null)
									{
										// the rendering asset must have the glazing reflectance property, which indicates that this is a glass material
										if (renderingAssetGlass.FindByName("glazing_reflectance") != null)
										{
											glassSolids.Add((Solid)geoObj);
											break;
										}
									}
								}
							}
						}
					}
				}
			}

			return glassSolids;
		}
	}
}
