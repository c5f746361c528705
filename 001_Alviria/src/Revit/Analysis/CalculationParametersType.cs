namespace Alviria.Revit.Analysis
{
    // Where the model's calculation parameters come from: defaults, or a mapping (classifier) file.
    public enum CalculationParametersType
    {
        CPT_DEFAULT = 0, CPT_FILE = 1
    }
}
