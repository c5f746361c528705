/*
 * Holds the plugin's Russian display strings for groups, object types, messages and transactions
 * as mutable static fields, and replaces them with locale text at startup. StringConstants starts
 * out with the Russian values. StringConstantsLocalizer.Localize first loads a locale through
 * Localizer, either from the given folder or, when that call returns false, from an embedded
 * "en.txt" resource. It then reassigns most fields from Localizer.LOC, using each field's own name
 * as the key. Code that reads a field before Localize runs sees the initial text, and afterwards
 * the value LOC returned; a few fields are never reassigned.
 */
using System.IO;
using ZenveRix.LocaleUtils;

namespace Alviria.Revit.Analysis
{
	/// <summary>
	/// Every member is a public static field that is not readonly, so Localize can overwrite it in
	/// place and all later readers get the new value; the instance constructor builds an object
	/// with no state of its own.
	/// </summary>
	internal class StringConstants
	{
		public StringConstants()
		{
		}
		/// <summary>
		/// Localize passes this field's current value as the second argument to Localizer.LOC, the
		/// same pattern it uses for the property-object, railing and crop-box type names and for
		/// the transaction names; most group and type names pass the literal "None" instead.
		/// </summary>
		public static string APPLICATION_NAME = "ALVIRIA:Ixnotec";

		/// <summary>
		/// Readers get these Russian group names only until Localize runs; Localize then assigns
		/// each one from Localizer.LOC with the literal "None" as second argument, so this text is
		/// never handed to the lookup.
		/// </summary>
		public static string DefaultNoneGroupName = "Без группы";
		public static string DefaultFormsGroupName = "Формы";
		public static string DefaultBuildingsGroupName = "Здания";
		public static string DefaultBuildingShellsGroupName = "Оболочки зданий";
		public static string DefaultExternalWindowsGroupName = "Окна";
		public static string DefaultExternalDoorsGroupName = "Двери (внешняя оболочка)";
		public static string DefaultRoomsGroupName = "Помещения";
		public static string DefaultRoomShellsGroupName = "Оболочки помещений";
		public static string DefaultRoomCeilingsGroupName = "Потолки помещений";
		public static string DefaultFlatsGroupName = "Квартиры";
		public static string DefaultFlatShellsGroupName = "Оболочки квартир";

		public static string DefaultFlatCeilingGroupName = "Потолки квартир";
		public static string DefaultInternalWindowsGroupName = "Окна (внутренние)";
		public static string DefaultInternalDoorsGroupName = "Двери (топология)";
		public static string DefaultStairsGroupName = "Лестницы";
		public static string DefaultRoomDividersGroupName = "Разделители помещений";
        public static string DefaultOtherGroupName = "Другое";
		public static string DefaultPropertyObjectsGroupName = "Объекты свойств";
		public static string DefaultBoundingBoxObjectsGroupName = "Границы объектов";
		public static string DefaultVirtualObjectsGroupName = "Виртуальные объекты";

		public static string AnalyticalObjectType_None = "<Нет>";
		public static string AnalyticalObjectType_Room = "Помещение";
		public static string AnalyticalObjectType_RoomShell = "Оболочка помещения";
		public static string AnalyticalObjectType_Flat = "Квартира";
		public static string AnalyticalObjectType_FlatShell = "Оболочка квартиры";
		public static string AnalyticalObjectType_FlatCeiling = "Потолок квартиры";
		public static string AnalyticalObjectType_Door = "Дверь";
		/// <summary>
		/// DoorFrame and WindowFrame start with identical text, so before Localize runs a shown
		/// type name cannot tell a door opening from a window opening; Localize looks them up under
		/// separate keys, so a locale can give them different text.
		/// </summary>
		public static string AnalyticalObjectType_DoorFrame = "Проем";
		public static string AnalyticalObjectType_Window = "Окно";
		public static string AnalyticalObjectType_WindowFrame = "Проем";
		public static string AnalyticalObjectType_Opening = "Отверстие";
		public static string AnalyticalObjectType_Stair = "Лестница";
		public static string AnalyticalObjectType_StairsRun = "Марш";
		public static string AnalyticalObjectType_StairsLanding = "Площадка";
		public static string AnalyticalObjectType_ExternalShellObject = "Объект внешней оболочки здания";
		public static string AnalyticalObjectType_ShadingObject = "Затеняющий объект";
		public static string AnalyticalObjectType_Other = "Другое";

		public static string AnalyticalObjectType_RoomsDivider = "Разделитель помещений";
		public static string AnalyticalObjectType_PropertyObject = "Объект свойств модели";
		public static string AnalyticalObjectType_Railing = "Ограждение";
		public static string AnalyticalObjectType_CropBox = "Ограничительные рамки объектов";

        /// <summary>
        /// Localize never reassigns these five parameter names, so they keep exactly these values
        /// whichever locale is loaded; changing one here changes it for every locale at once.
        /// </summary>
        public static string LAMatParameterName = "LAMaterial";
		public static string SolarisObjectTypeParameterName = "LAType";
		public static string SolarisTitleParameterName = "LAName";
		public static string SolarisNumberParameterName = "LANumber";
		public static string SolarisTagParameterName = "LAMark";
		//FIRE
		// Модели
		public static string FireModelNamePrefix = "Пожаротехническая модель";
		/// <summary>
		/// FireModelNamePrefix and LightingModelNamePrefix are reassigned together in Localize;
		/// MassesModelNamePrefix is reassigned later, right after MassesModelCode, and all three
		/// pass "None" as second argument.
		/// </summary>
		public static string LightingModelNamePrefix = "Светотехническая модель";
		public static string MassesModelNamePrefix = "Массы";

		// Используется для вывода сообщений в журнал в пожарном опроснике и создания модели. Не переводится.
		// Не менять!
		public static string SpacePlaningLightingModelCode = "ОПМ";

		// Используется для вывода сообщений в журнал в пожарном опроснике и создания модели. Не переводится.
		// Не менять!
		public static string UrbanPlaningLightingModelCode = "ГМ";

		// Используется для вывода сообщений в журнал в пожарном опроснике и создания модели. Не переводится.
		// Не менять!
		public static string EvacuationPlaningLightingModelCode = "ЭМ";

		// Используется для транзакций. Не переводится.
		// Не менять!
		public static string Transaction_ViewCreation = "ViewCreation";

		// Не переводится.
		// Не менять!
		public static string MassesModelCode = "М";
		

		// Ошибка создания группы и если группа не найдена.
		public static string L100_GroupCreationFailed = "Не удалось создать аналитические группы в текущем проекте.";
		/// <summary>
		/// Each error text carries a number after L in its name, the same shape Logger.Print(int,
		/// string) writes at the start of a log line; for example, error number 101 with this text
		/// would be logged as "L101; " followed by the message.
		/// </summary>
		public static string L101_MaterialsCreationFailed = "Не удалось создать аналитические материалы в текущем проекте.";
		// < Геометрия
		public static string L102_ExternalShellObjectCreationFailed = "Не удалось создать объект внешней оболочки в текущем проекте";
		public static string L103_GroupNotFound = "Не удалось найти аналитическую группу в текущем проекте";
		public static string L104_ShadingObjectCreationFailed = "Не удалось создать затеняющий объект в текущем проекте";
		public static string L105_DoorCreationFailed = "Не удалось создать аналитическую дверь в текущем проекте";
		public static string L106_DoorGeometryCreationFailed = "Не удалось создать аналитическую геометрию двери в текущем проекте";
		public static string L107_WindowCreationFailed = "Не удалось создать аналитическое окно в текущем проекте";
		public static string L108_WindowGeometryCreationFailed = "Не удалось создать аналитическую геометрию окна в текущем проекте";
		public static string L109_RunCreationFailed = "Не удалось создать аналитический лестнечный марш в текущем проекте";
		public static string L110_LandingCreationFailed = "Не удалось создать аналитическую лестнечную площадку в текущем проекте";
		public static string L111_RoomCreationFailed = "Не удалось создать аналитическое помещение в текущем проекте";
		public static string L112_FlatCreationFailed = "Не удалось создать аналитическую квартиру в текущем проекте";
		public static string L113_FlatsCreationFailed = "Произошла ошибка при создании аналитических квартир";
		public static string L114_WindowFrameCreationFailed = "Не удалось создать светопроем в текущем проекте";
		/// <summary>
		/// L115 and L116 give a cause for a failed window, either no glazing found or the connected
		/// rooms not determined; Localize reassigns both with their Russian text repeated as the
		/// second argument.
		/// </summary>
		public static string L115_WindowCreationFailed_CantFindGlazing = "Не удалось создать аналитическое окно в текущем проекте: не обнаружено остекление";
		public static string L116_WindowCreationFailed_CantFindConnectedRooms = "Не удалось определить связываемые помещения.";
		public static string L117_WindowCreationFailed_CantFindWindowHostWall = "Не удалось найти стену на которой расположено окно среди объектов внешней оболочки.";

		// Переменные для прогресс-бара.
		public static string Message_Shading_Objects_Creation = "Создание аналитических затеняющих объектов.";
		public static string Message_External_Shell_Objects_Creation = "Создание объектов внешней оболочки здания.";
		public static string Message_Windows_Creation = "Создание аналитических окон и светопроемов.";
		public static string Message_Doors_Creation = "Создание аналитических дверей и дверных проемов.";
		public static string Message_Stairs_Creation = "Создание аналитических лестниц.";
		public static string Message_Rooms_Creation = "Создание аналитических помещений.";
		public static string Message_Flats_Creation = "Создание аналитических квартир.";


		/// <summary>
		/// Localize looks up the seven transaction texts with their own field value as second
		/// argument, so, unlike the progress and error texts, editing a value here needs no
		/// matching edit in Localize.
		/// </summary>
		public static string Transaction_ModelCreation = "Кронвел:Модель - Создание светотехнической модели";
		public static string Transaction_HashSummUpdating = "Обновление контрольных сумм";
		public static string Transaction_AnalyticalObjectsHiding = "Скрыть аналитические объекты в других видах";
		public static string Transaction_AnotherViewObjectsHiding = "Скрыть объекты из других видов";
		public static string Transaction_ViewClear = "Очистка вида";
		public static string Transaction_VirtualElementsHiding = "Скрыть виртуальные объекты";
		public static string Transaction_VirtualElementsUnhiding = "Показать виртуальные объекты";
	}

	/// <summary>
	/// Offers only a static entry point: the private constructor stops anyone from creating an
	/// instance, and Localize works entirely on StringConstants' static fields.
	/// </summary>
	public class StringConstantsLocalizer
	{
		private StringConstantsLocalizer() { }

		/// <summary>
		/// Loads a locale, then overwrites StringConstants field by field, so it must run before
		/// any code that should see localized text reads those fields. Fields that pass their own
		/// current value as second argument pass whatever they hold at that moment, so a second
		/// call hands them the result of the first call rather than the Russian initial text.
		/// Fields never touched here, such as the parameter names, keep their declared values.
		/// </summary>
		public static void Localize(string rootFolder)
		{
			// Load locale fron disc (case russian)
			if (!Localizer.Init(rootFolder))
			{
				// load builtin (case english)
				Stream builtInXmlStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("en.txt");
				// GetManifestResourceStream matches the name exactly and returns null when the
				// executing assembly has no such resource, so the embedded file must carry the
				// manifest name "en.txt" itself; with no match, Init is not called a second time
				// and the code goes straight to the LOC calls.
				if (builtInXmlStream != null)
				{
					// The result of this Init is not checked, and the assignments below run
					// whichever way it goes.
					Localizer.Init(builtInXmlStream);
					builtInXmlStream.Close();
				}
			}
			StringConstants.APPLICATION_NAME = Localizer.LOC("APPLICATION_NAME", StringConstants.APPLICATION_NAME);

			//Имена групп по умолчанию.
			StringConstants.DefaultNoneGroupName = Localizer.LOC("DefaultNoneGroupName", "None");
			// For example, this line asks LOC for key "DefaultFormsGroupName" with "None", not
			// "Формы", as second argument; the same holds for every group-name assignment in this
			// block.
			StringConstants.DefaultFormsGroupName = Localizer.LOC("DefaultFormsGroupName", "None");
			StringConstants.DefaultBuildingsGroupName = Localizer.LOC("DefaultBuildingsGroupName", "None");
			StringConstants.DefaultBuildingShellsGroupName = Localizer.LOC("DefaultBuildingShellsGroupName", "None");
			StringConstants.DefaultExternalWindowsGroupName = Localizer.LOC("DefaultExternalWindowsGroupName", "None");
			StringConstants.DefaultExternalDoorsGroupName = Localizer.LOC("DefaultExternalDoorsGroupName", "None");
			StringConstants.DefaultRoomsGroupName = Localizer.LOC("DefaultRoomsGroupName", "None");
			StringConstants.DefaultRoomShellsGroupName = Localizer.LOC("DefaultRoomShellsGroupName", "None");
			StringConstants.DefaultRoomCeilingsGroupName = Localizer.LOC("DefaultRoomCeilingsGroupName", "None");
			StringConstants.DefaultFlatsGroupName = Localizer.LOC("DefaultFlatsGroupName", "None");
			StringConstants.DefaultFlatShellsGroupName = Localizer.LOC("DefaultFlatShellsGroupName", "None");
			StringConstants.DefaultFlatCeilingGroupName = Localizer.LOC("DefaultFlatCeilingGroupName", "None");
			StringConstants.DefaultInternalWindowsGroupName = Localizer.LOC("DefaultInternalWindowsGroupName", "None");
			StringConstants.DefaultInternalDoorsGroupName = Localizer.LOC("DefaultInternalDoorsGroupName", "None");
			StringConstants.DefaultStairsGroupName = Localizer.LOC("DefaultStairsGroupName", "None");
			StringConstants.DefaultRoomDividersGroupName = Localizer.LOC("DefaultRoomDividersGroupName", "None");
			StringConstants.DefaultOtherGroupName = Localizer.LOC("DefaultOtherGroupName", "None");
			StringConstants.DefaultPropertyObjectsGroupName = Localizer.LOC("DefaultPropertyObjectsGroupName", "None");
			StringConstants.DefaultBoundingBoxObjectsGroupName = Localizer.LOC("DefaultBoundingBoxObjectsGroupName", "None");
			StringConstants.DefaultVirtualObjectsGroupName = Localizer.LOC("DefaultVirtualObjectsGroupName", "None");

			// Типы объектов.
			StringConstants.AnalyticalObjectType_None = Localizer.LOC("AnalyticalObjectType_None", "None");
			// Type names from None through RoomsDivider follow the group-name pattern with "None";
			// the three after the blank line pass their own field value.
			StringConstants.AnalyticalObjectType_Room = Localizer.LOC("AnalyticalObjectType_Room", "None");
			StringConstants.AnalyticalObjectType_RoomShell = Localizer.LOC("AnalyticalObjectType_RoomShell", "None");
			StringConstants.AnalyticalObjectType_Flat = Localizer.LOC("AnalyticalObjectType_Flat", "None");
			StringConstants.AnalyticalObjectType_FlatShell = Localizer.LOC("AnalyticalObjectType_FlatShell", "None");
			StringConstants.AnalyticalObjectType_FlatCeiling = Localizer.LOC("AnalyticalObjectType_FlatCeiling", "None");
			StringConstants.AnalyticalObjectType_Door = Localizer.LOC("AnalyticalObjectType_Door", "None");
			StringConstants.AnalyticalObjectType_DoorFrame = Localizer.LOC("AnalyticalObjectType_DoorFrame", "None");
			StringConstants.AnalyticalObjectType_Window = Localizer.LOC("AnalyticalObjectType_Window", "None");
			StringConstants.AnalyticalObjectType_WindowFrame = Localizer.LOC("AnalyticalObjectType_WindowFrame", "None");
			StringConstants.AnalyticalObjectType_Opening = Localizer.LOC("AnalyticalObjectType_Opening", "None");
			StringConstants.AnalyticalObjectType_Stair = Localizer.LOC("AnalyticalObjectType_Stair", "None");
			StringConstants.AnalyticalObjectType_StairsRun = Localizer.LOC("AnalyticalObjectType_StairsRun", "None");
			StringConstants.AnalyticalObjectType_StairsLanding = Localizer.LOC("AnalyticalObjectType_StairsLanding", "None");
			StringConstants.AnalyticalObjectType_ExternalShellObject = Localizer.LOC("AnalyticalObjectType_ExternalShellObject", "None");
			StringConstants.AnalyticalObjectType_ShadingObject = Localizer.LOC("AnalyticalObjectType_ShadingObject", "None");
			StringConstants.AnalyticalObjectType_Other = Localizer.LOC("AnalyticalObjectType_Other", "None");
			StringConstants.AnalyticalObjectType_RoomsDivider = Localizer.LOC("AnalyticalObjectType_RoomsDivider", "None");

			// From here on the second argument is the field itself, so these three hand LOC the
			// Russian text declared in StringConstants instead of "None".
			StringConstants.AnalyticalObjectType_PropertyObject = Localizer.LOC("AnalyticalObjectType_PropertyObject", StringConstants.AnalyticalObjectType_PropertyObject);
			StringConstants.AnalyticalObjectType_Railing = Localizer.LOC("AnalyticalObjectType_Railing", StringConstants.AnalyticalObjectType_Railing);
			StringConstants.AnalyticalObjectType_CropBox = Localizer.LOC("AnalyticalObjectType_CropBox", StringConstants.AnalyticalObjectType_CropBox);

			// Модели
			StringConstants.FireModelNamePrefix = Localizer.LOC("FireModelNamePrefix", "None");
			StringConstants.LightingModelNamePrefix = Localizer.LOC("LightingModelNamePrefix", "None");

			// Используется для вывода сообщений в журнал в пожарном опроснике и создания модели. Не переводится.
			// Не менять!
			StringConstants.SpacePlaningLightingModelCode = Localizer.LOC("SpacePlaningLightingModelCode", "None");

			// Используется для вывода сообщений в журнал в пожарном опроснике и создания модели. Не переводится.
			// Не менять!
			StringConstants.UrbanPlaningLightingModelCode = Localizer.LOC("UrbanPlaningLightingModelCode", "None");

			// Используется для вывода сообщений в журнал в пожарном опроснике и создания модели. Не переводится.
			// Не менять!
			StringConstants.EvacuationPlaningLightingModelCode = Localizer.LOC("EvacuationPlaningLightingModelCode", "None");

			// Используется для транзакций. Не переводится.
			// Не менять!
			StringConstants.Transaction_ViewCreation = Localizer.LOC("Transaction_ViewCreation", "None");



			// The model codes, MassesModelCode included, are assigned from Localizer.LOC like
			// every other field here with "None" as second argument, so their final value is
			// whatever LOC returns for these keys.
			StringConstants.MassesModelCode = Localizer.LOC("MassesModelCode", "None");
			StringConstants.MassesModelNamePrefix = Localizer.LOC("MassesModelNamePrefix", "None");
			
			// Ошибка создания группы и если группа не найдена.

			StringConstants.L100_GroupCreationFailed = Localizer.LOC("L100_GroupCreationFailed", "Не удалось создать аналитические группы в текущем проекте.");
			// The error texts from L100 on pass their Russian message as a literal written out
			// again here, not the field value, so editing a message in StringConstants alone
			// leaves this second copy unchanged; the two must be edited together to stay the same.
			StringConstants.L101_MaterialsCreationFailed = Localizer.LOC("L101_MaterialsCreationFailed", "Не удалось создать аналитические материалы в текущем проекте.");
			// < Геометрия
			StringConstants.L102_ExternalShellObjectCreationFailed = Localizer.LOC("L102_ExternalShellObjectCreationFailed", "Не удалось создать объект внешней оболочки в текущем проекте");
			StringConstants.L103_GroupNotFound = Localizer.LOC("L103_GroupNotFound", "Не удалось найти аналитическую группу в текущем проекте");
			StringConstants.L104_ShadingObjectCreationFailed = Localizer.LOC("L104_ShadingObjectCreationFailed", "Не удалось создать затеняющий объект в текущем проекте");
			StringConstants.L105_DoorCreationFailed = Localizer.LOC("L105_DoorCreationFailed", "Не удалось создать аналитическую дверь в текущем проекте");
			StringConstants.L106_DoorGeometryCreationFailed = Localizer.LOC("L106_DoorGeometryCreationFailed", "Не удалось создать аналитическую геометрию двери в текущем проекте");
			StringConstants.L107_WindowCreationFailed = Localizer.LOC("L107_WindowCreationFailed", "Не удалось создать аналитическое окно в текущем проекте");
			StringConstants.L108_WindowGeometryCreationFailed = Localizer.LOC("L108_WindowGeometryCreationFailed", "Не удалось создать аналитическую геометрию окна в текущем проекте");
			StringConstants.L109_RunCreationFailed = Localizer.LOC("L109_RunCreationFailed", "Не удалось создать аналитический лестнечный марш в текущем проекте");
			StringConstants.L110_LandingCreationFailed = Localizer.LOC("L110_LandingCreationFailed", "Не удалось создать аналитическую лестнечную площадку в текущем проекте");
			StringConstants.L111_RoomCreationFailed = Localizer.LOC("L111_RoomCreationFailed", "Не удалось создать аналитическое помещение в текущем проекте");
			StringConstants.L112_FlatCreationFailed = Localizer.LOC("L112_FlatCreationFailed", "Не удалось создать аналитическую квартиру в текущем проекте");
			StringConstants.L113_FlatsCreationFailed = Localizer.LOC("L113_FlatsCreationFailed", "Произошла ошибка при создании аналитических квартир");
			StringConstants.L114_WindowFrameCreationFailed = Localizer.LOC("L114_WindowFrameCreationFailed", "Не удалось создать светопроем в текущем проекте");


			StringConstants.L115_WindowCreationFailed_CantFindGlazing = Localizer.LOC("L115_WindowCreationFailed_CantFindGlazing", "Не удалось создать аналитическое окно в текущем проекте: не обнаружено остекление");
			StringConstants.L116_WindowCreationFailed_CantFindConnectedRooms = Localizer.LOC("L116_WindowCreationFailed_CantFindConnectedRooms", "Не удалось определить связываемые помещения.");
			
			// The progress texts follow the same rule as the error texts: their Russian wording is
			// repeated here as literals rather than read from the fields.
			StringConstants.Message_Shading_Objects_Creation = Localizer.LOC("Message_Shading_Objects_Creation", "Создание аналитических затеняющих объектов.");
			StringConstants.Message_External_Shell_Objects_Creation = Localizer.LOC("Message_External_Shell_Objects_Creation", "Создание объектов внешней оболочки здания.");
			StringConstants.Message_Windows_Creation = Localizer.LOC("Message_Windows_Creation", "Создание аналитических окон и светопроемов.");
			StringConstants.Message_Doors_Creation = Localizer.LOC("Message_Doors_Creation", "Создание аналитических дверей и дверных проемов.");
			StringConstants.Message_Stairs_Creation = Localizer.LOC("Message_Stairs_Creation", "Создание аналитических лестниц.");
			StringConstants.Message_Rooms_Creation = Localizer.LOC("Message_Rooms_Creation", "Создание аналитических помещений.");
			StringConstants.Message_Flats_Creation = Localizer.LOC("Message_Flats_Creation", "Создание аналитических квартир.");
			
			StringConstants.Transaction_ModelCreation = Localizer.LOC("Transaction_ModelCreation", StringConstants.Transaction_ModelCreation);
			StringConstants.Transaction_HashSummUpdating = Localizer.LOC("Transaction_HashSummUpdating", StringConstants.Transaction_HashSummUpdating);
			StringConstants.Transaction_AnalyticalObjectsHiding = Localizer.LOC("Transaction_AnalyticalObjectsHiding", StringConstants.Transaction_AnalyticalObjectsHiding);
			StringConstants.Transaction_AnotherViewObjectsHiding = Localizer.LOC("Transaction_AnotherViewObjectsHiding", StringConstants.Transaction_AnotherViewObjectsHiding);
			StringConstants.Transaction_ViewClear = Localizer.LOC("Transaction_ViewClear", StringConstants.Transaction_ViewClear);
			StringConstants.Transaction_VirtualElementsHiding = Localizer.LOC("Transaction_VirtualElementsHiding", StringConstants.Transaction_VirtualElementsHiding);
			// This is the last assignment; Localize returns nothing and reports no failure, so
			// callers cannot tell from it which locale source was used.
			StringConstants.Transaction_VirtualElementsUnhiding = Localizer.LOC("Transaction_VirtualElementsUnhiding", StringConstants.Transaction_VirtualElementsUnhiding);
		}
	}
}
