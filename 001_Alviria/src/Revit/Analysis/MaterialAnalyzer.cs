/*
 * Takes the first material id of the element that resolves to a Material and turns its colour,
 * transparency and smoothness into percent light values. If no id resolves, it returns
 * AnalyticalMaterial(false).
 */
using System;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Analysis
{
    // Light properties (percent) of an element's first material: colour brightness, transparency, smoothness.
    public class MaterialAnalyzer
    {
        public AnalyticalMaterial Analyze(Element element)
        {
            Material material = null;
            // Passing false to GetMaterialIds leaves paint materials out of the search.
            foreach (ElementId id in element.GetMaterialIds(false))
            {
                material = element.Document.GetElement(id) as Material;
                if (material != null)
                    break;
            }
            if (material == null)
                return new AnalyticalMaterial(false);

            Color c = material.Color;
            // Rec. 709 luminance weights give 0..1 because they sum to 1, e.g. white (255,255,255)
            // gives 1.0. An invalid colour falls back to a mid value of 0.5.
            double brightness = c.IsValid ? (0.2126 * c.Red + 0.7152 * c.Green + 0.0722 * c.Blue) / 255.0 : 0.5;
            double opacity = (100 - material.Transparency) / 100.0;
            double smooth = material.Smoothness / 100.0;
            AnalyticalMaterial result = new AnalyticalMaterial();
            result.Transmittance = material.Transparency;
            // The light that gets through opacity is split by smoothness. White with transparency
            // 20 and smoothness 25 gives opacity 0.8, diffuse round(100*0.8*0.75)=60 and direct
            // round(100*0.8*0.25)=20.
            result.DiffuseReflection = (int)Math.Round(100 * brightness * opacity * (1 - smooth));
            result.DirectReflection = (int)Math.Round(100 * brightness * opacity * smooth);
            result.Scattering = 0;
            if (material.Transparency > 0)
                result.GlazingReflectance = brightness * opacity;
            return result;
        }
    }
}
