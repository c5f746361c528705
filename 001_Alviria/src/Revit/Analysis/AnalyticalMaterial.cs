using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;

namespace Alviria.Revit.Analysis
{
    /// <summary>
	/// Класс для работы с аналитическими свойствами анализа света.
	/// Исправлен по кодам в документе API для Revit, 3.3.2.
	/// </summary>
    public class AnalyticalMaterial
    {
		public AnalyticalMaterial(bool isTransparent)
		{
			this.diffuseReflection_ = isTransparent ? 0 : 50;
			this.directReflection_ = 0;
			this.transmittance_ = isTransparent ? 97 : 0;
			this.scattering_ = 0;
			this.glazingReflectance_ = -1;
        }

		/// <summary>
		/// Создает анналитический материал с дефолтным значением (неотображаемый для анализа света).
		/// </summary>
		public AnalyticalMaterial()
		{
			this.glazingReflectance_ = -1;
		}

		/// <summary>
		/// Примерное соответствие: грани видны под углом зрения 30 (прозрачный) или 50 (непрозрачный) градусов. Abstract: (0-100)
		/// </summary>
		public int DiffuseReflection
		{
			get
			{
				return diffuseReflection_;
			}
			set
			{
				diffuseReflection_ = value;
			}
		}

		/// <summary>
		/// Коэффициент зеркальное отражение, 0-100. Не используется.
		/// </summary>
		public int DirectReflection
		{
			get
			{
				return directReflection_;
			}
			set
			{
				directReflection_ = value;
			}
		}

		/// <summary>
		/// Коэффициент светопропускания. Abstract: (0-100).
		/// </summary>
		public int Transmittance
		{
			get
			{
				return transmittance_;
			}
			set
			{
				transmittance_ = value;
			}
		}

		/// <summary>
		/// Рассеяние в среде. Abstract: (0-100). Не используется.
		/// </summary>
		public int Scattering
		{
			get
			{
				return scattering_;
			}
			set
			{
				scattering_ = value;
			}
		}

		/// <summary>
		/// Коэффициент пожарного остекления. От 0.0 до 1.0 для пожара, -1.0 как признак остальных моделей.
		/// </summary>
		public double GlazingReflectance
		{
			get
			{
				return glazingReflectance_;
			}
			set
			{
				glazingReflectance_ = value;
			}
		}

        // Локальные переменные.
		private int diffuseReflection_;
		private int directReflection_;
		private int transmittance_;
		private int scattering_;
		private double glazingReflectance_;
    }
}
