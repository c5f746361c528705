/*
 * Creates a Revit project parameter by temporarily pointing the application's shared parameter
 * file at an empty temporary file, defining the parameter there and binding it to a set of
 * categories. CreateProjectParameter calls ToCategorySet to keep only the categories that accept
 * bound parameters. In the finally block it restores the user's original shared parameter file
 * path and deletes the temporary files. The analytical material parameter name is read from a
 * string constant.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using ForgeTypeId = Autodesk.Revit.DB.ForgeTypeId;
namespace Alviria.Revit.Analysis
{
    internal class AnalyticalParametersUtils
    {
        /// <summary>
        /// Returns the analytical material Parameter name
        /// </summary>
        public static string LAMatParameterName
        {
            get
            {
                return StringConstants.LAMatParameterName;
            }
        }

        /// <summary>
        /// Creates a project parameter with a given group, type and categories list
        /// </summary>
        /// <param name="document">Host document</param>
        /// <param name="parameterName">New parameter name</param>
        /// <param name="parameterGroup">Parameter group (e.g. Construction)</param>
        /// <param name="parameterType">Parameter type (e.g. Text)</param>
        /// <param name="categoryList">Binding category list</param>
        public static void CreateProjectParameter(Document document, string parameterName, BuiltInParameterGroup parameterGroup, ForgeTypeId parameterType, bool instance, IEnumerable<Autodesk.Revit.DB.Category> categoryList)
        {
            var currentSharedParameterFile = document.Application.SharedParametersFilename;
            // GetTempFileName creates an empty file on disk, and a ".txt" path is derived from it;
            // both files are deleted in finally.
            var tempBaseFile = Path.GetTempFileName();
            var tempSharedParameterFile = tempBaseFile + ".txt";
            try
            {
                // OpenSharedParameterFile needs the file to exist, so writing empty text creates
                // it first.
                File.WriteAllText(tempSharedParameterFile, "");
                document.Application.SharedParametersFilename = tempSharedParameterFile;
                CategorySet categorySet = ToCategorySet(document, categoryList);
                // The definition group is named after the display label of parameterGroup, and the
                // new definition takes parameterName and parameterType.
                var externalDefinition = document.Application.OpenSharedParameterFile().Groups.Create(LabelUtils.GetLabelFor(parameterGroup)).Definitions.Create(new ExternalDefinitionCreationOptions(parameterName, parameterType));
                Binding binding;
                ExternalDefinition externalDefinition1 = (ExternalDefinition)externalDefinition;
                // When instance is true, each element holds its own value; otherwise the value is
                // shared per element type.
                if (instance)
                {
                    binding = (Binding)document.Application.Create.NewInstanceBinding(categorySet);
                }
                else
                {
                    binding = (Binding)document.Application.Create.NewTypeBinding(categorySet);
                }
                // Insert attaches the shared definition to the document under parameterGroup for
                // every category in the set.
                document.ParameterBindings.Insert(externalDefinition, binding, parameterGroup);
            }
            catch (System.Exception exception)
            {
                throw exception;
            }
            finally
            {
                // The original path is restored even when creation throws, so the application is
                // not left pointing at a deleted file.
                document.Application.SharedParametersFilename = currentSharedParameterFile;
                File.Delete(tempSharedParameterFile);
                File.Delete(tempBaseFile);
            }
        }

        /// <summary>
        /// Returns a <see cref="CategorySet" /> object from a list of porvided Revit categories
        /// </summary>
        /// <param name="document">Host document</param>
        /// <param name="categoryList">List of categories</param>
        public static CategorySet ToCategorySet(Document document, IEnumerable<Category> categoryList)
        {
            CategorySet categorySet = document.Application.Create.NewCategorySet();
            foreach (Category category in categoryList)
            {
                // Categories that disallow bound parameters are skipped without notice, so the
                // returned set can be empty.
                if (category.AllowsBoundParameters)
                {
                    categorySet.Insert(category);
                }
            }
            return categorySet;
        }
    }
}
