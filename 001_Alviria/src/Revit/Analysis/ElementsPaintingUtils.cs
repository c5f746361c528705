/*
 * Builds colour-coded analysis materials in a Revit document and paints the geometry of analytical
 * elements with them. UpdateMaterials loads four value scales from a folder and recreates one
 * named material per scale step, plus a green "valid" and a red "invalid" material, storing them
 * in static dictionaries. The Apply*Material methods read a value from an analytical element, pick
 * the matching material from those dictionaries and hand it to ApplyMaterial, which walks the
 * element's geometry down to faces and paints each one. UpdateMaterials must run before any
 * Apply*Material call; otherwise the lookups find nothing, or, for total reflection, throw.
 * OverrideElementGraphic is a separate path that colours an element in one view through graphic
 * overrides instead of materials.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.IO;

namespace Alviria.Revit.Analysis {
    public class ElementsPaintingUtils {

        /// <summary>
        /// Scale key (lower bound of a range) to the material created for it; filled by
        /// UpdateMaterials and searched in enumeration order by ApplyDiffuseMaterial.
        /// </summary>
        static Dictionary<double, Material> m_DiffuseReflectionAnalyticalMaterials = new Dictionary<double, Material>();
        /// <summary>
        /// Same layout as the diffuse map, for direct reflection; read by ApplyDirectMaterial.
        /// </summary>
        static Dictionary<double, Material> m_DirectReflectionAnalyticalMaterials = new Dictionary<double, Material>();
        /// <summary>
        /// Same layout, for transmittance; read by ApplyTransmittionMaterial.
        /// </summary>
        static Dictionary<double, Material> m_TransmittanceAnalyticalMaterials = new Dictionary<double, Material>();
        /// <summary>
        /// Same layout, for diffuse scattering; read by ApplyDiffuseScatteringMaterial.
        /// </summary>
        static Dictionary<double, Material> m_DiffuseScatteringAnalyticalMaterials = new Dictionary<double, Material>();
        /// <summary>
        /// Holds just two entries once UpdateMaterials has run: true maps to the green valid
        /// material and false to the red invalid one.
        /// </summary>
        static Dictionary<bool, Material> m_TotalReflectionAnalyticalMaterials = new Dictionary<bool, Material>();

        /// <summary>
        /// Paints one face and reports success; returns false when the element or material is null
        /// or no longer valid, or when Paint throws.
        /// </summary>
        static bool ApplyMaterialToFace(Element element, Face face, Material material) {
            if (element != null && element.IsValidObject) {
                if (material != null && material.IsValidObject) {
                    Document doc = element.Document;
                    try {
                        ElementId id = material.Id;
                        ElementId Id = element.Id;
                        // Any exception from Paint, for example on a face that cannot take paint,
                        // is swallowed and turned into a false result.
                        doc.Paint(Id, face, id);
                    } catch (Exception) {
                        return false;
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Returns true whenever the material is valid, whatever the individual face results were;
        /// false only for a null or invalid material.
        /// </summary>
        static bool ApplyMaterialToGeometry(Element element, GeometryElement geometry, Material material) {
            if (material != null && material.IsValidObject) {
                // document
                Document document = element.Document;

                // loop through geometry
                foreach (GeometryObject geometryObject in geometry) {
                    // solid
                    if (geometryObject.GetType() == typeof(Solid)) {
                        // faces
                        foreach (Face face in ((Solid)geometryObject).Faces) {
                            // set painting surface
                            ApplyMaterialToFace(element, face, material);
                        }
                        continue;
                    }

                    // Accepts Face and its direct subclasses such as planar or cylindrical faces;
                    // curves, points and other geometry fall through and are ignored.
                    if (geometryObject.GetType() == typeof(Face) || geometryObject.GetType().BaseType == typeof(Face)) {
                        ApplyMaterialToFace(element, (Face)geometryObject, material);
                        continue;
                    }

                    // instancia de geometria
                    if (geometryObject.GetType() == typeof(GeometryInstance)) {
                        // recursivo
                        ApplyMaterialToGeometry(element, ((GeometryInstance)geometryObject).GetInstanceGeometry(), material);
                        continue;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps material name to material for the whole document; when two materials share a name,
        /// the first one collected is kept.
        /// </summary>
        public static Dictionary<string,Material> GetMaterialsMap(Document document) {
            Dictionary<string,Material> materialsMap = new Dictionary<string, Material>();

            using (FilteredElementCollector materialsCollector = new FilteredElementCollector(document)) {
                foreach (Material material in materialsCollector.OfClass(typeof(Material)).WhereElementIsNotElementType().ToElements()) {
                    if (!materialsMap.ContainsKey(material.Name)) {
                        materialsMap.Add(material.Name, material);
                    }
                }
            }

            return materialsMap;
        }

        /// <summary>
        /// Recreates every analysis material from the scales in rootFolder, so it writes to the
        /// document and needs an open transaction.
        /// </summary>
        public static void UpdateMaterials(Document document, string rootFolder) {

            //load scales
            Dictionary<double, Tuple<Color, int>> diffuseReflectionScale = MappingDictionary.LoadDiffuseScale(rootFolder);
            Dictionary<double, Tuple<Color, int>> directReflectionScale = MappingDictionary.LoadDirectScale(rootFolder);
            Dictionary<double, Tuple<Color, int>> transmittanceScale = MappingDictionary.LoadTransmittanceScale(rootFolder);
            Dictionary<double, Tuple<Color, int>> diffusionScatteringScale = MappingDictionary.LoadDiffuseScatteringScale(rootFolder);


            //update color palette
            m_DiffuseReflectionAnalyticalMaterials.Clear();
            m_DirectReflectionAnalyticalMaterials.Clear();
            m_TotalReflectionAnalyticalMaterials.Clear();
            m_TransmittanceAnalyticalMaterials.Clear();
            m_DiffuseScatteringAnalyticalMaterials.Clear();

            //load current materials
            Dictionary<string, Material> currentMaterials = GetMaterialsMap(document);
            // Load or save materials with values corresponding to the ranges

            // 1. TRANSMITTANCE
            foreach (var pair in transmittanceScale) {
                double groupValue = pair.Key;
                string materialName = string.Format("Alviria.Abstract.Transmittance.({0})", groupValue);
                Color brush = pair.Value.Item1;
                // Maps the 0–255 alpha value to Revit's 0–100 transparency with integer division;
                // for example 128 gives 12800 / 255 = 50, and 255 gives 100.
                int tranparency = pair.Value.Item2 * 100 / 255;

                // An existing material of the same name is deleted and the document regenerated,
                // so the name is free again when Material.Create uses it; without this, a second
                // run would collide with the first run's materials.
                if (currentMaterials.ContainsKey(materialName)) {
                    document.Delete(currentMaterials[materialName].Id);
                    document.Regenerate();
                }

                ElementId elementId = Material.Create(document, materialName);
                Material material = (Material)document.GetElement(elementId);
                material.Color = brush;
                material.Transparency = tranparency;

                // Insertion follows the scale's own order, which the lookup loops in the Apply
                // methods depend on.
                m_TransmittanceAnalyticalMaterials.Add(groupValue, material);
            }

            // 2. DIFFUSE SCATTERING
            foreach (var pair in diffusionScatteringScale) {
                double groupValue = pair.Key;
                string materialName = string.Format("Alviria.Abstract.DiffuseScattering.({0})", groupValue);
                Color brush = pair.Value.Item1;
                int tranparency = pair.Value.Item2 * 100 / 255;

                if (currentMaterials.ContainsKey(materialName)) {
                    document.Delete(currentMaterials[materialName].Id);
                    document.Regenerate();
                }

                ElementId elementId = Material.Create(document, materialName);
                Material material = (Material)document.GetElement(elementId);
                material.Color = brush;
                material.Transparency = tranparency;

                m_DiffuseScatteringAnalyticalMaterials.Add(groupValue, material);
            }

            // 3. DIFFUSE REFLECTION
            foreach (var pair in diffuseReflectionScale) {
                double groupValue = pair.Key;
                string materialName = string.Format("Alviria.Abstract.Diffuse.({0})", groupValue);
                Color brush = pair.Value.Item1;
                int tranparency = pair.Value.Item2 * 100 / 255;

                if (currentMaterials.ContainsKey(materialName)) {
                    document.Delete(currentMaterials[materialName].Id);
                    document.Regenerate();
                }

                ElementId elementId = Material.Create(document, materialName);
                Material material = (Material)document.GetElement(elementId);
                material.Color = brush;
                material.Transparency = tranparency;

                m_DiffuseReflectionAnalyticalMaterials.Add(groupValue, material);
            }

            // 4. DIRECT REFLECTION
            foreach (var pair in directReflectionScale) {
                double groupValue = pair.Key;
                string materialName = string.Format("Alviria.Abstract.Direct.({0})", groupValue);
                Color brush = pair.Value.Item1;
                int tranparency = pair.Value.Item2 * 100 / 255;

                if (currentMaterials.ContainsKey(materialName)) {
                    document.Delete(currentMaterials[materialName].Id);
                    document.Regenerate();
                }

                ElementId elementId = Material.Create(document, materialName);
                Material material = (Material)document.GetElement(elementId);
                material.Color = brush;
                material.Transparency = tranparency;

                m_DirectReflectionAnalyticalMaterials.Add(groupValue, material);
            }

            // 5. TOTAL REFLECTION
            string validMaterialName = "Alviria.Abstract.TotalReflection.Valid";
            // Total reflection is not scale driven: valid and invalid use fixed green and red at
            // 50 percent transparency.
            Color validElementsaColor = new Color(0x00, 0xFF, 0x00);
            if (currentMaterials.ContainsKey(validMaterialName)) {
                document.Delete(currentMaterials[validMaterialName].Id);
                document.Regenerate();
            }

            ElementId id = Material.Create(document, validMaterialName);
            Material validMaterial = (Material)document.GetElement(id);
            validMaterial.Color = validElementsaColor;
            validMaterial.Transparency = 50;

            m_TotalReflectionAnalyticalMaterials.Add(true, validMaterial);

            string invalidMaterialName = "Alviria.Abstract.TotalReflection.Invalid";
            Color invalidElementsaColor = new Color(0xFF, 0x00, 0x00);
            if (currentMaterials.ContainsKey(invalidMaterialName)) {
                document.Delete(currentMaterials[invalidMaterialName].Id);
                document.Regenerate();
            }

            ElementId Id = Material.Create(document, invalidMaterialName);
            Material invalidMaterial = (Material)document.GetElement(Id);
            invalidMaterial.Color = invalidElementsaColor;
            invalidMaterial.Transparency = 50;

            m_TotalReflectionAnalyticalMaterials.Add(false, invalidMaterial);


        }

        /// <summary>
        /// Uses the folder that holds this assembly as the scale root.
        /// </summary>
        public static void UpdateMaterials(Document document) {
            string rootFolder = Path.GetDirectoryName(typeof(ElementsPaintingUtils).Assembly.Location);
            UpdateMaterials(document, rootFolder);
        }

        /// <summary>
        /// Paints every face reachable from the element's default geometry; false when the material
        /// is unusable or the element has no geometry.
        /// </summary>
        public static bool ApplyMaterial(Element element, Material material) {
            if (material != null && material.IsValidObject) {
                // le geometria do elemento
                Options options = new Options();
                GeometryElement geometryElement = element.get_Geometry(options);

                // valert geometria e area pra la
                if (geometryElement != null) {
                    return ApplyMaterialToGeometry(element, geometryElement, material);
                }
                return false;
            }
            return false;
        }



        /// <summary>
        /// Picks the material of the last scale step whose key does not exceed the element's value
        /// and paints the element's DirectShape with it.
        /// </summary>
        public static bool ApplyDiffuseMaterial(AnalyticalModelElementBase analyticalObject) {
            // buscar material correto
            Material validMaterial = null;
            // The reading is divided by 100 so it can be compared with the scale keys.
            double currentDiffuseReflectionValue = analyticalObject.GetDiffuseReflectionValue() / 100;
            foreach (var pair in m_DiffuseReflectionAnalyticalMaterials) {
                double diffuseReflectionValue = pair.Key;
                Material material = pair.Value;
                // Keys are visited in insertion order and the loop stops at the first larger key,
                // so ascending order is assumed; with keys 0, 0.25 and 0.5 and a scaled value of
                // 0.4, 0 then 0.25 are taken and 0.5 stops the loop, giving 0.25.
                if (diffuseReflectionValue <= currentDiffuseReflectionValue) {
                    validMaterial = material;
                } else
                    break;
            }

            // pintar elemento com os dados do grupo
            if (validMaterial != null) {
                return ElementsPaintingUtils.ApplyMaterial(analyticalObject.DirectShape, validMaterial);
            }
            return false;
        }
        /// <summary>
        /// Same step lookup as ApplyDiffuseMaterial, driven by the direct reflection reading and
        /// its map.
        /// </summary>
        public static bool ApplyDirectMaterial(AnalyticalModelElementBase analyticalObject) {
            // buscar material correto
            Material validMaterial = null;
            double currentDirectReflectionValue = analyticalObject.GetDirectReflectionValue() / 100;
            foreach (var pair in m_DirectReflectionAnalyticalMaterials) {
                double directReflectionValue = pair.Key;
                Material material = pair.Value;
                if (directReflectionValue <= currentDirectReflectionValue) {
                    validMaterial = material;
                } else
                    break;
            }

            // pintar elemento com os dados do grupo
            if (validMaterial != null) {
                return ElementsPaintingUtils.ApplyMaterial(analyticalObject.DirectShape, validMaterial);
            }
            return false;
        }

        /// <summary>
        /// Marks an element valid when its direct and diffuse reflection, both scaled by 1/100, sum
        /// to at most 1; for example 0.6 + 0.3 = 0.9 paints green and 0.7 + 0.5 = 1.2 paints red.
        /// </summary>
        public static bool ApplyTotalReflectionMaterial(AnalyticalModelElementBase analyticalObject) {

            double direct = analyticalObject.GetDirectReflectionValue() / 100;
            double diffuse = analyticalObject.GetDiffuseReflectionValue() / 100;

            // A negative part skips painting entirely and returns false.
            if (direct >= 0 && diffuse >= 0) {
                double sum = direct + diffuse;

                // >= 0
                int passDown = sum >= 0 ? 1 : 0;

                // <= 1
                int passUp = sum <= 1 ? 1 : 0;

                var valid = (passUp & passDown) > 0;
                // The indexer throws KeyNotFoundException if UpdateMaterials has not filled this
                // map.
                Material validMaterial = m_TotalReflectionAnalyticalMaterials[valid];
                return ApplyMaterial(analyticalObject.DirectShape, validMaterial);
            } else
                return false;
        }

        /// <summary>
        /// Same step lookup as ApplyDiffuseMaterial, driven by the transmittance reading and its
        /// map.
        /// </summary>
        public static bool ApplyTransmittionMaterial(AnalyticalModelElementBase analyticalObject) {
            // buscar material correto
            Material validMaterial = null;
            double currentTransmittanceValue = analyticalObject.GetTransmittanceValue() / 100;
            foreach (var pair in m_TransmittanceAnalyticalMaterials) {
                double transmittanceValue = pair.Key;
                Material material = pair.Value;
                if (transmittanceValue <= currentTransmittanceValue) {
                    validMaterial = material;
                } else
                    break;
            }

            // pintar elemento com os dados do grupo
            if (validMaterial != null) {
                return ElementsPaintingUtils.ApplyMaterial(analyticalObject.DirectShape, validMaterial);
            }
            return false;
        }

        /// <summary>
        /// Same step lookup as ApplyDiffuseMaterial, driven by the diffuse scattering reading and
        /// its map.
        /// </summary>
        public static bool ApplyDiffuseScatteringMaterial(AnalyticalModelElementBase analyticalObject) {
            // buscar material correto
            Material validMaterial = null;
            double currentDiffuseScatteringValue = analyticalObject.GetDiffuseScatteringValue() / 100;
            foreach (var pair in m_DiffuseScatteringAnalyticalMaterials) {
                double diffuseScatteringValue = pair.Key;
                Material material = pair.Value;
                if (diffuseScatteringValue <= currentDiffuseScatteringValue) {
                    validMaterial = material;
                } else
                    break;
            }

            // pintar elemento com os dados do grupo
            if (validMaterial != null) {
                return ElementsPaintingUtils.ApplyMaterial(analyticalObject.DirectShape, validMaterial);
            }
            return false;
        }

        /// <summary>
        /// Colours one element in one view with solid surface and cut fills in brush and lines in
        /// pen; returns true only when a solid fill pattern exists in the document.
        /// </summary>
        public static bool OverrideElementGraphic(Element element, View view, Color brush, Color pen, int transparency, int lineWeight) {

            bool solidFill = true;
            if (element != null && view != null && brush != null && pen != null) {

                OverrideGraphicSettings ogs = new OverrideGraphicSettings();

                // get solid fill pattern
                ElementId patternSolidId = ElementId.InvalidElementId;
                using (FilteredElementCollector collector = new FilteredElementCollector(element.Document)) {
                    foreach (FillPatternElement fillPatternElem in collector.OfClass(typeof(FillPatternElement)).ToElements()) {
                        // The first fill pattern reporting a solid fill is used for all four
                        // surface and cut pattern slots.
                        if (fillPatternElem.GetFillPattern().IsSolidFill == solidFill) {
                            patternSolidId = fillPatternElem.Id;
                            break;
                        }
                    }
                }


                // get solid line pattern
                ElementId lineSolidId = LinePatternElement.GetSolidPatternId();
                using (FilteredElementCollector collector = new FilteredElementCollector(element.Document)) {
                    foreach (LinePatternElement linePatternElem in collector.OfClass(typeof(LinePatternElement)).ToElements()) {
                        LinePattern pattern = linePatternElem.GetLinePattern();
                        // The collected line patterns matter only when GetSolidPatternId returned
                        // InvalidElementId; in that case the first pattern yielded is taken.
                        if (lineSolidId == ElementId.InvalidElementId)
                            lineSolidId = linePatternElem.Id;
                        break;
                    }
                }

                // Without a solid fill pattern no override is set and the method falls through to
                // false.
                if (patternSolidId != ElementId.InvalidElementId) {
                    ogs.SetSurfaceBackgroundPatternId(patternSolidId);
                    ogs.SetSurfaceForegroundPatternId(patternSolidId);
                    ogs.SetCutBackgroundPatternId(patternSolidId);
                    ogs.SetCutForegroundPatternId(patternSolidId);

                    ogs.SetCutLinePatternId(lineSolidId);
                    ogs.SetProjectionLinePatternId(lineSolidId);

                    // Transparency and line weight are passed straight through, so they must
                    // already lie within the ranges the override settings accept.
                    ogs.SetSurfaceTransparency(transparency);
                    ogs.SetSurfaceForegroundPatternColor(brush);
                    ogs.SetSurfaceBackgroundPatternColor(brush);
                    ogs.SetProjectionLineColor(pen);
                    ogs.SetCutLineColor(pen);
                    ogs.SetProjectionLineWeight(lineWeight);
                    ogs.SetCutLineWeight(lineWeight);

                    // The override applies to this view only and replaces any earlier override set
                    // for the element there.
                    view.SetElementOverrides(element.Id, ogs);
                    return true;
                }
            }
            return false;
        }



    }
}
