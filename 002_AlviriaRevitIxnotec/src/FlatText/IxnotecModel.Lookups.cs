using System;
using System.Collections.Generic;
using Alviria.Revit.Ixnotec.FlatText;

/*
  Класс предназначен для хранения и выполнения операций с интегральными данными моделей, предназначенных для расчета появления опасных факторов пожара.
  В качестве интегральных данных выступают данные, полученные на основе информации о моделируемом объекте и для выбранного сценария пожара.
 */
namespace Alviria.Revit.Ixnotec.FlatText
{
	/// <summary>
	/// Модель сценария
	/// </summary>
	public partial class IxnotecModel: IObjectBase
	{
		public IObjectBase GetObject(Link link)
		{
			if(link != null)
			{
				if(link.Type == LinkObjectType.LOT_PASS)
				{
					int passNum = link.ObjectNum;
					Pass pass = passes_.Items[passNum];
					if(pass != null)
					{
						System.GC.KeepAlive(this);
						return pass;
					}
				}
				else
				{
					if(link.Type == LinkObjectType.LOT_COMP)
					{
						int compNum = link.ObjectNum;
						Comp comp = comps_.Items[compNum];
						if(comp != null)
						{
							System.GC.KeepAlive(this);
							return comp;
						}
					}
					else
					{
						if(link.Type == LinkObjectType.LOT_STAIR)
						{
							int stairNum = link.ObjectNum;
							Stair stair = stairs_.Items[stairNum];
							if(stair != null)
							{
								System.GC.KeepAlive(this);
								return stair;
							}
						}
						else
						{
							if(link.Type == LinkObjectType.LOT_VENTH)
							{
								int ventHNum = link.ObjectNum;
								VentHItem ventH = ventsH_.Items[ventHNum];
								if(ventH != null)
								{
									System.GC.KeepAlive(this);
									return ventH;
								}
							}
							else
							{
								if(link.Type == LinkObjectType.LOT_VENTV)
								{
									int ventVNum = link.ObjectNum;
									VentVItem ventV = ventsV_.Items[ventVNum];
									if(ventV != null)
									{
										System.GC.KeepAlive(this);
										return ventV;
									}
								}
								else
								{
									if(link.Type == LinkObjectType.LOT_RAILING)
									{
										int railingNum = link.ObjectNum;
										Railing railing = railings_.Items[railingNum];
										if(railing != null)
										{
											System.GC.KeepAlive(this);
											return railing;
										}
									}
								}
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Получить объект TNettoItem
		/// </summary>
		/// <param name="coef">Параметр условия</param>
		/// <returns>Объект TNettoItem</returns>
		public TNettoItem GetTNetto(double coef)
		{
			foreach (KeyValuePair<int, TNettoItem> kvp in tNetto_.Items)
			{
				if (Math.Abs(kvp.Value.Coef - coef) < 0.001)
				{
					System.GC.KeepAlive(this);
					return kvp.Value;
				}
			}
			System.GC.KeepAlive(this);
			return null;
		}

		/// <summary>
		/// Получить объект связи для объекта функциональной области графа сценария по идентификатору объекта
		/// </summary>
		/// <param name="objectId">Идентификатор объекта</param>
		/// <returns>Объект связи для объекта функциональной области графа сценария</returns>
		public Link GetLink(int objectId)
		{
			foreach(KeyValuePair<int, Link> kvp in links_.Items)
			{
				if(kvp.Value.ObjectId == objectId)
				{
					System.GC.KeepAlive(this);
					return kvp.Value;
				}
			}
			System.GC.KeepAlive(this);
			return null;
		}

		/// <summary>
		/// Получить объект связи для объекта функциональной области графа сценария по типу и номеру объекта
		/// </summary>
		/// <param name="objectNum">Номер объекта</param>
		/// <param name="objectType">Тип объекта</param>
		/// <returns>Объект связи для объекта функциональной области графа сценария</returns>
		public Link GetLink(int objectNum, LinkObjectType objectType)
		{
			foreach(KeyValuePair<int, Link> kvp in links_.Items)
			{
				if((objectNum == kvp.Value.ObjectNum) && (kvp.Value.Type == objectType))
				{
					System.GC.KeepAlive(this);
					return kvp.Value;
				}
			}
			System.GC.KeepAlive(this);
			return null;
		}


		/// <summary>
		/// Получить объект связи для объекта функциональной области графа сценария по объекту
		/// </summary>
		/// <param name="object">Объект функциональной области графа сценария</param>
		/// <returns>Объект связи для объекта функциональной области графа сценария</returns>
		public Link GetLink(IObjectBase @object)
		{
			if(@object != null)
			{
				LinkObjectType linkObjectType = @object.GetLinkObjectType();
				int num = @object.Number;
				Link result = this.GetLink(num, linkObjectType);
				System.GC.KeepAlive(this);
				return result;
			}
			System.GC.KeepAlive(this);
			return null;
		}

		/// <summary>
		/// Получить шаг по времени для заданного <paramref name="modelingNum">моделирования</paramref>
		/// </summary>
		/// <param name="modelingNum">Номер моделирования</param>
		public double GetDTimeStep(int modelingNum)
		{
			double dTimeStepResult = 1.0;
			double num;
			foreach(KeyValuePair<int, SSimItem> kvp in sSims_.Items)
			{
				if(kvp.Value.Number == modelingNum && kvp.Value.Type == 1 && kvp.Value.Params.Count > 0)
				{
					num = kvp.Value.Params[0];
					if(dSolv_.Items.ContainsKey((int)num) && dTime_.Items.ContainsKey(dSolv_.Items[(int)num].DTimeNum))
					{
						DSolvItem dsolvItem = dSolv_.Items[(int)num];
						dTimeStepResult = dTime_.Items[dsolvItem.DTimeNum].Step;
						System.GC.KeepAlive(this);
						return dTimeStepResult;
					}
				}
			}
			System.GC.KeepAlive(this);
			return dTimeStepResult;
		}

		/// <summary>
		/// Получить наборы имён для заданного моделирования
		/// </summary>
		/// <param name="modelingNum">Номер моделирования</param>
		/// <returns>VNameScheldue</returns>
		public VNameScheldue GetVNameScheldue(int modelingNum)
		{
			foreach(VNameScheldue nameScheldue in vNames_)
			{
				if(nameScheldue.Modeling == modelingNum)
				{
					System.GC.KeepAlive(this);
					return nameScheldue;
				}
			}
			return null;
		}

		/// <summary>
		/// Получить группы имён для заданного моделирования
		/// </summary>
		/// <param name="modelingNum">Номер моделирования</param>
		/// <returns>VGroupScheldue</returns>
		public VGroupScheldue GetVGroupScheldue(int modelingNum)
		{
			foreach(VGroupScheldue groupScheldue in vGroups_)
			{
				if(groupScheldue.Modeling == modelingNum)
				{
					System.GC.KeepAlive(this);
					return groupScheldue;
				}
			}
			return null;
		}

		/// <summary>
		/// Получить время моделирования в заданном моделировании для заданного варианта расчета
		/// </summary>
		/// <param name="modelingNum">Номер моделирования</param>
		/// <param name="caseNum">Номер варианта</param>
		public double GetModelingTime(int modelingNum, int caseNum)
		{
			double result = 60.0;
			MValueScheldue mValueScheldue = GetMValueScheldue(modelingNum, caseNum);
			if(mValueScheldue != null)
			{
				foreach(KeyValuePair<int, MValueItem> kvp in mValueScheldue.Items)
				{
					if(kvp.Value.ValueType == MValueType.MV_CALC_TIME && kvp.Value.Params.Count >= 1)
					{
						result = kvp.Value.Params[0];
						System.GC.KeepAlive(this);
						return result;
					}
				}
			}
			System.GC.KeepAlive(this);
			return result;
		}
		/// <summary>
		/// Получить строку расчёта продолжительности пути эвакуации
		/// </summary>
		/// <param name="modelingNum">Номер моделирования</param>
		/// <param name="rowNum">Номер строки</param>
		/// <returns>TimeItem</returns>
		public TimeItem GetTimeRow(int modelingNum, int rowNum)
		{
			foreach(TimeScheldue timeScheldue in times_)
			{
				if(timeScheldue.Modeling == modelingNum)
				{
					foreach(KeyValuePair<int, TimeItem> kvp in timeScheldue.Items)
					{
						if(rowNum == kvp.Value.Number)
						{
							System.GC.KeepAlive(this);
							return kvp.Value;
						}
					}
				}
			}
			System.GC.KeepAlive(this);
			return null;
		}

		/// <summary>
		/// Получить “разреженные” регистрации значений путей эвакуации для заданного <paramref name="modelingNum">моделирования</paramref> и <paramref name="caseNum">варианта расчёта</paramref>
		/// </summary>
		/// <param name="modelingNum">Номер моделирования</param>
		/// <param name="caseNum">Номер варианта</param>
		/// <returns>PathRegScheldue</returns>
		public PathRegScheldue GetPathRegScheldue(int modelingNum, int caseNum)
		{
			foreach(PathRegScheldue pathRegScheldue in pathRegs_)
			{
				if(pathRegScheldue.Case == caseNum && pathRegScheldue.Modeling == modelingNum)
				{
					System.GC.KeepAlive(this);
					return pathRegScheldue;
				}
			}
			return null;
		}

		/// <summary>
		/// Получить функциональный график для заданного <paramref name="modelingNum">моделирования</paramref> и <paramref name="caseNum">варианта расчёта</paramref>
		/// </summary>
		/// <param name="modelingNum">Номер моделирования</param>
		/// <param name="caseNum">Номер варианта</param>
		/// <returns>FGraphScheldue</returns>
		public FGraphScheldue GetFGraphScheldue(int modelingNum, int caseNum)
		{
			foreach (FGraphScheldue fGraphScheldue in fGraphs_)
			{
				if((fGraphScheldue.Case == caseNum) && (fGraphScheldue.Modeling == modelingNum))
				{
					System.GC.KeepAlive(this);
					return fGraphScheldue;
				}
			}
			return null;
		}

		/// <summary>
		/// Получить набор координат расчётных точек для заданного моделирования
		/// </summary>
		/// <param name="modelingNum">Номер моделирования</param>
		/// <returns>RPointScheldue</returns>
		public RPointScheldue GetRPointScheldue(int modelingNum)
		{
			foreach(RPointScheldue rPointScheldue in rPoints_)
			{
				if(rPointScheldue.Modeling == modelingNum)
				{
					System.GC.KeepAlive(this);
					return rPointScheldue;
				}
			}
			return null;
		}

		/// <summary>
		/// Получить набор связей для заданного <paramref name="modelingNum">моделирования</paramref>
		/// </summary>
		/// <param name="modelingNum">Номер моделирования</param>
		/// <returns>FPointScheldue</returns>
		public FPointScheldue GetFPointScheldue(int modelingNum)
		{
			foreach (FPointScheldue fPointScheldue in fPoints_)
			{
				if(fPointScheldue.Modeling == modelingNum)
				{
					System.GC.KeepAlive(this);
					return fPointScheldue;
				}
			}
			return null;
		}

		/// <summary>
		/// Получить значения атрибутов связей
		/// Возвращает null, если нет данных
		/// </summary>
		/// <param name="modelingNum">Modeling number</param>
		/// <param name="caseNum">Номер варианта</param>
		/// <param name="valueType">Value type</param>
		public PValueScheldue GetPValueScheldue(int modelingNum, int caseNum, int valueType)
		{
			foreach(PValueScheldue pValueScheldue in pValues_)
			{
				if(pValueScheldue.Case == caseNum && pValueScheldue.Modeling == modelingNum && pValueScheldue.Type == valueType)
				{
					System.GC.KeepAlive(this);
					return pValueScheldue;
				}
			}
			return null;
		}

		/// <summary>
		/// Получить значения характеристик объектов графа сценария
		/// </summary>
		/// <param name="modelingNum">Номер моделирования</param>
		/// <param name="caseNum">Номер варианта</param>
		/// <param name="valueType">Тип значения</param>
		/// <param name="objectType">Тип объекта</param>
		/// <param name="groupNum">Номер группы по оси Y</param>
		/// <returns>OValueScheldue</returns>
		public OValueScheldue GetOValueScheldue(int modelingNum, int caseNum, int valueType, int objectType, int groupNum)
		{
			foreach (OValueScheldue oValueScheldue in oValues_)
			{
				if((oValueScheldue.Case == caseNum) && (oValueScheldue.Modeling == modelingNum) && (oValueScheldue.Type == valueType) && (oValueScheldue.ObjectType == objectType) && (oValueScheldue.NumberInGroup == groupNum))
				{
					System.GC.KeepAlive(this);
					return oValueScheldue;
				}
			}
			return null;
		}
		/// <summary>
		/// Получить значения характеристик объектов графа сценария
		/// </summary>
		/// <param name="modelingNum">Номер моделирования</param>
		/// <param name="caseNum">Номер варианта</param>
		/// <param name="valueType">Тип значения</param>
		/// <param name="objectType">Тип объекта</param>
		/// <returns>OValueScheldue</returns>
		public OValueScheldue GetOValueScheldue(int modelingNum, int caseNum, int valueType, int objectType)
		{
			foreach (OValueScheldue oValueScheldue in oValues_)
			{
				if((oValueScheldue.Case == caseNum) && (oValueScheldue.Modeling == modelingNum) && (oValueScheldue.Type == valueType) && (oValueScheldue.ObjectType == objectType))
				{
					System.GC.KeepAlive(this);
					return oValueScheldue;
				}
			}
			return null;
		}

		/// <summary>
		/// Получить поля значений характеристик в узлах графа расчетной области
		/// </summary>
		/// <param name="modelingNum">Моделирование</param>
		/// <param name="caseNum">Номер варианта</param>
		/// <param name="valueType">Тип значения</param>
		/// <param name="meshNum">Тип поля</param>
		/// <param name="objectType">Тип объекта</param>
		/// <returns>SValueScheldue</returns>
		public SValueScheldue GetSValueScheldue(int modelingNum, int caseNum, int valueType, int meshNum, int objectType)
		{
			foreach (SValueScheldue sValueScheldue in sValues_)
			{
				if((sValueScheldue.Case == caseNum) && (sValueScheldue.Modeling == modelingNum) && (sValueScheldue.Type == meshNum) && (sValueScheldue.ValuePosition == objectType) && (sValueScheldue.Mesh == valueType))
				{
					System.GC.KeepAlive(this);
					return sValueScheldue;
				}
			}
			return null;
		}

		/// <summary>
		/// Получить параметры моделирования
		/// </summary>
		/// <param name="modelingNum">Номер моделирования</param>
		/// <param name="caseNum">Номер варианта</param>
		public MValueScheldue GetMValueScheldue(int modelingNum, int caseNum)
		{
		  foreach (MValueScheldue mValueScheldue in this.mValues_)
		  {
				if ((mValueScheldue.Case == caseNum) && (mValueScheldue.Modeling == modelingNum))
				{
					System.GC.KeepAlive(this);
					return mValueScheldue;
				}
		  }
		  return null;
		}

		/// <summary>
		/// Получить информацию о разбиении расчётной области на ячейки
		/// </summary>
		/// <param name="discretNum">Номер разбиения</param>
		/// <param name="caseNum">Номер случая</param>
		/// <returns>SMeshScheldue</returns>
		public SMeshScheldue GetSMeshScheldue(int discretNum, int caseNum)
		{
			foreach (SMeshScheldue sMeshScheldue in sMeshs_)
			{
				if((sMeshScheldue.Case == caseNum) && (sMeshScheldue.DiscretNumber == discretNum))
				{
					System.GC.KeepAlive(this);
					return sMeshScheldue;
				}
			}
			return null;
		}

		/// <summary>
		/// Возвращает таблицу связей по пути эвакуации и варианту
		/// </summary>
		/// <param name="modelingNum">Номер моделирования</param>
		/// <param name="caseNum">Номер варианта</param>
		public PLinkScheldue GetPLinkScheldue(int modelingNum, int caseNum)
		{
		  foreach (PLinkScheldue pLinkScheldue in this.pLinks_)
		  {
				if ((pLinkScheldue.Case == caseNum) && (pLinkScheldue.Modeling == modelingNum))
				{
					System.GC.KeepAlive(this);
					return pLinkScheldue;
				}
		  }
		  return null;
		}

		/// <summary>
		/// Получить набор графиков для заданного <paramref name="datatype">типа данных</paramref>
		/// </summary>
		/// <param name="datatype">Тип данных</param>
		/// <returns>ImgSetScheldue</returns>
		public ImgSetScheldue GetImageSetByDataType(int datatype)
		{
			switch(datatype)
			{
				case 0:
					return this.aImageSet_;
				case 1:
					return this.dImageSet_;
				case 2:
					return this.rImageSet_;
				case 3:
					return this.jImageSet_;
			}
			return null;
		}

		/// <summary>
		/// Создать новые расчеты, в которых данные скопированы из подготовительных расчетов
		/// </summary>
		public void CreateSourceDataValues()
		{
			SSimItem simItem = SSimItem.Create();
			simItem.Number = sSims_.Items.Count + 1;
			simItem.Parent = this.sSims_;
			simItem.Type = 1;
			simItem.Solver = 3;
			simItem.Params.Add(1.0);
			simItem.Params.Add(1.0);
			if(!sSims_.Items.ContainsKey(simItem.Number))
			{
				sSims_.Items.Add(simItem.Number, simItem);
			}
			if(GetVNameScheldue(simItem.Number) == null)
			{
				VNameScheldue vnameScheldue = VNameScheldue.Create(simItem.Number, this);
				this.vNames_.Add(vnameScheldue);
			}
			VGroupScheldue vgroupScheldue = this.GetVGroupScheldue(simItem.Number);
			if(vgroupScheldue == null)
			{
				vgroupScheldue = VGroupScheldue.Create(simItem.Number, this);
				this.vGroups_.Add(vgroupScheldue);
			}
			VGroupItem vgroupItem = VGroupItem.Create();
			vgroupItem.Type = 0;
			vgroupItem.Name = "TNS";
			vgroupItem.Comment = StringConstants.FLAT_TEXT_SOURCE_DATA_VALUETYPE_TNS;
			vgroupItem.ValueCodes.Add(81015);
			vgroupItem.Parent = vgroupScheldue;
			vgroupItem.Number = vgroupScheldue.Items.Count + 1;
			vgroupScheldue.Items.Add(vgroupItem.Number, vgroupItem);
			VGroupItem vgroupItem2 = VGroupItem.Create();
			vgroupItem2.Type = 0;
			vgroupItem2.Name = "TDS";
			vgroupItem2.Comment = StringConstants.FLAT_TEXT_SOURCE_DATA_VALUETYPE_TDS;
			vgroupItem2.ValueCodes.Add(81025);
			vgroupItem2.Parent = vgroupScheldue;
			vgroupItem2.Number = vgroupScheldue.Items.Count + 1;
			vgroupScheldue.Items.Add(vgroupItem2.Number, vgroupItem2);
			this.CreateTentypeValues(simItem.Number);
			this.CreatePassValues(simItem.Number);
			this.CreateFireValues(simItem.Number);
			this.CreateClassValues(simItem.Number);
			System.GC.KeepAlive(this);
		}
	}
}
