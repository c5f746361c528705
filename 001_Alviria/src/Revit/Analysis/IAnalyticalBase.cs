/*
 * Root of the analytical type hierarchy, providing a test of exact class ancestry and a protected
 * type string for derived classes to fill.
 */
using System;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Analysis
{
    public abstract class IAnalyticalBase
    {
        protected string typeString_ = string.Empty;

        protected IAnalyticalBase(IAnalyticalBase other)
        {
        }

        protected IAnalyticalBase()
        {
        }

        /// <summary>
        /// Walks from the runtime type up the BaseType chain. For example, a derived element asked
        /// about IAnalyticalBase returns true, but interfaces and object itself never match.
        /// </summary>
        public bool isInstance(Type type)
        {
            Type type2 = GetType();
            if (type2 != typeof(object))
            {
                do
                {
                    if (type2 == type)
                    {
                        return true;
                    }

                    type2 = type2.BaseType;
                }
                while (type2 != typeof(object));
            }

            GC.KeepAlive(this);
            return false;
        }

        public string getTypeString()
        {
            return typeString_;
        }
    }
}
