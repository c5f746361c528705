/*
 * Refreshes the per-document project identifier kept in an extensible-storage DataStorage element.
 * UpdateIdCommand looks the element up first. Then, inside one transaction, it updates the element
 * when present or creates it when absent. The availability class only requires an open document.
 */
namespace ZenveRix.IxnotecPlugin.Commands
{
  using Autodesk.Revit.DB;
  using Autodesk.Revit.DB.ExtensibleStorage;
  using Autodesk.Revit.UI;
  using Autodesk.Revit.Attributes;

  using Alviria.Revit.Utils;
  using StringConstants = global::StringConstants;

  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  public class UpdateIdCommand : IExternalCommand
  {
    static public string Code { get { return "9"; } }
    static public string Title { get { return StringConstants.RIBBON_BUTTON_UPDATE_TITLE; } }
    static public string Tooltip { get { return StringConstants.RIBBON_BUTTON_UPDATE_TITLE; } }
    static public string SmallIconRelativePath { get { return "Ico\\update-S.png"; } }
    static public string LargeIconRelativePath { get { return "Ico\\update-L.png"; } }
    static public string FullClassName
    {
      get
      {
        string nameSpace = typeof(UpdateIdCommand).Namespace;
        string className = typeof(UpdateIdCommand).Name;
        return string.Format("{0}.{1}", nameSpace, className);
      }
    }

    /// <summary>
    /// Always returns Succeeded; exceptions from GuidUtils are not caught here.
    /// </summary>
    public virtual Result Execute(
      ExternalCommandData _CommandData,
      ref string _Message,
      ElementSet _Elements
    )
    {
      Document document = _CommandData.Application.ActiveUIDocument.Document;

      // The lookup happens before the transaction starts; null means no identifier element exists
      // yet, which selects the create path.
      DataStorage dataStorage = GuidUtils.GetDocumentGuidElement(document);

      Transaction transaction = new Transaction(document, "ALVIRIA:Ixnotec - Обновление идентификатора проекта");
      transaction.Start();
      {
        if (dataStorage != null)
        {
          GuidUtils.UpdateDocumentGuidElement(document);
        }
        else
        {
          GuidUtils.CreateDocumentGuidElement(document);
        }
      }
      transaction.Commit();

      return Result.Succeeded;
    }

  } // class UpdateIdCommand

  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  public class UpdateIdCommandAvail : IExternalCommandAvailability
  {
    static public string FullClassName
    {
      get
      {
        string nameSpace = typeof(UpdateIdCommandAvail).Namespace;
        string className = typeof(UpdateIdCommandAvail).Name;
        return string.Format("{0}.{1}", nameSpace, className);
      }
    }

    public virtual bool IsCommandAvailable(
      UIApplication uiApp,
      CategorySet selectedCategories
    )
    {
      // Unlike UpdateCommandAvail, neither the view type nor any model property is checked.
      return (uiApp.ActiveUIDocument != null);
    }
  } // UpdateIdCommandAvail
} // namespace ZenveRix.IxnotecPlugin.Commands
