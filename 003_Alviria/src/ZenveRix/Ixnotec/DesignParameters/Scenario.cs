/*
 * Holds the parameters of one numbered fire scenario as read from an element comment: population
 * and fire-load types, ignition time, fire point and two coefficients. Every value starts at a
 * sentinel that means "not set", so a caller can tell which groups the comment actually supplied.
 */
using System.Data.OleDb;
using System.Windows;
namespace ZenveRix.Ixnotec.DesignParameters
{
    public class Scenario
    {
        private int _number;

        private int _populationType;

        private int _fireLoadType;

        private double _startTimeOfBurning;

        private double _firePointX;

        private double _firePointY;

        private double _opennessCoef;

        private double _passabilityCoef;

        // Свойства

        public int Number
        {
            get
            {
                return this._number;
            }
            set
            {
                this._number = value;
            }
        }

        public int PopulationType
        {
            get
            {
                return this._populationType;
            }
            set
            {
                this._populationType = value;
            }
        }

        public int FireLoadType
        {
            get
            {
                return this._fireLoadType;
            }
            set
            {
                this._fireLoadType = value;
            }
        }

        public double StartTimeOfBurning
        {
            get
            {
                return this._startTimeOfBurning;
            }
            set
            {
                this._startTimeOfBurning = value;
            }
        }

        public double FirePointX
        {
            get
            {
                return this._firePointX;
            }
            set
            {
                this._firePointX = value;
            }
        }

        public double FirePointY
        {
            get
            {
                return this._firePointY;
            }
            set
            {
                this._firePointY = value;
            }
        }

        public double OpennessCoef
        {
            get
            {
                return this._opennessCoef;
            }
            set
            {
                this._opennessCoef = value;
            }
        }

        public double PassabilityCoef
        {
            get
            {
                return this._passabilityCoef;
            }
            set
            {
                this._passabilityCoef = value;
            }
        }

        // Методы

        public Scenario(int num)
            : this()
        {
            // Runs after the parameterless constructor through this(), so the number replaces the
            // -1 sentinel while every other field keeps its unset value.
            _number = num;
        }

        public Scenario()
        {
            // A value of -1 marks "not given". The parser only accepts digit runs, so a parsed
            // integer or time can never be negative and cannot collide with this marker.
            this._number = -1;
            this._populationType = -1;
            this._fireLoadType = -1;
            this._startTimeOfBurning = -1;
            // The fire point uses double.MinValue rather than -1. An unset coordinate therefore
            // stays distinguishable from any real coordinate value, including -1.
            this._firePointX = double.MinValue;
            this._firePointY = double.MinValue;
            this._opennessCoef = -1;
            this._passabilityCoef = -1;
        }

    }
}
