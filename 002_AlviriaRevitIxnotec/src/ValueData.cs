/*
 * Stores values sampled at 3D points, grouped into data sets that are identified by three
 * integers, and saves the whole storage to a byte array and back. ValuePoint holds the
 * coordinates. Scalar and vector points add one sample per time segment, and GetValueAtTime
 * repeats the last sample for later segments. The data sets key their points by a coordinate hash,
 * and ValuesStorage keys the sets by a hash of their three numbers, moving to the next free key on
 * a collision. Serialize writes the storage with BinaryFormatter, and Deserialize reads it back
 * through a binder that admits only this assembly's types, primitives and generic collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Alviria.Revit.Ixnotec
{
    /// <summary>
    /// Coordinates are set only by the constructors and read through X, Y and Z, though subclasses
    /// can change them through the protected fields.
    /// </summary>
    [Serializable]
    public class ValuePoint
    {
        protected double _x;
        protected double _y;
        protected double _z;

        public ValuePoint(double x, double y, double z)
        {
            _x = x;
            _y = y;
            _z = z;
        }
        public ValuePoint()
        {
            _x = 0.0;
            _y = 0.0;
            _z = 0.0;
        }

        public override int GetHashCode()
        {
            int hash = Hash(_x, _y, _z);
            GC.KeepAlive(this);
            return hash;
        }

        /// <summary>
        /// Combines the three double hashes with the 17/31 scheme, where 527 is 17 times 31. The
        /// ValueData classes call this directly to key points, so GetHashCode must give the same
        /// result for the same coordinates.
        /// </summary>
        public static int Hash(double x, double y, double z)
        {
            int hash = x.GetHashCode() + 527;
            hash = y.GetHashCode() + hash * 31;
            hash = z.GetHashCode() + hash * 31;
            return hash;
        }

        public double X { get { return _x; } }
        public double Y { get { return _y; } }
        public double Z { get { return _z; } }
    }

    /// <summary>
    /// Base for a data set named by three integers. Is compares those numbers and GetHashCode
    /// hashes them, and ValuesStorage uses both to place and find sets. _points stays null here,
    /// and each derived constructor creates it.
    /// </summary>
    [Serializable]
    public abstract class IValueData
    {
        protected int _sim;
        protected int _case;
        protected int _code;

        protected Dictionary<int, ValuePoint> _points;

        protected IValueData(int simNum, int caseNum, int valueCode)
        {
            _points = null;
            _sim = simNum;
            _case = caseNum;
            _code = valueCode;
        }

        public override int GetHashCode()
        {
            int hash = Hash(_sim, _case, _code);
            GC.KeepAlive(this);
            return hash;
        }

        /// <summary>
        /// For (1, 2, 3): 1 + 527 = 528, then 2 + 528 * 31 = 16370, then 3 + 16370 * 31 = 507473.
        /// Different triples can give the same result, which is why ValuesStorage also checks Is.
        /// </summary>
        public static int Hash(int simNum, int caseNum, int valueCode)
        {
            int hash = simNum.GetHashCode() + 527;
            hash = caseNum.GetHashCode() + hash * 31;
            hash = valueCode.GetHashCode() + hash * 31;
            return hash;
        }

        public bool Is(int simNum, int caseNum, int valueCode)
        {
            return _sim == simNum && _case == caseNum && _code == valueCode;
        }

        /// <summary>
        /// Compares the numbers of this set with those of other, so other must not be null.
        /// </summary>
        public bool Is(IValueData other)
        {
            return other.Is(_sim, _case, _code);
        }
    }

    [Serializable]
    public partial class ScalarValuePoint : ValuePoint
    {
        /// <summary>
        /// Holds one value per time segment, starting at index 0. The constructor and SetValues
        /// keep the caller's list itself rather than a copy.
        /// </summary>
        protected List<double> _values;

        public ScalarValuePoint(ValuePoint xyz, List<double> values) : this(xyz)
        {
            _values = values;
        }

        /// <summary>
        /// Returns the sample for timeSegment, or the last sample when timeSegment is past the end.
        /// Returns null when the list is empty or timeSegment is negative. With values {4, 7},
        /// segment 1 gives 7, segment 5 also gives 7, and segment -1 gives null.
        /// </summary>
        public double? GetValueAtTime(int timeSegment)
        {
            double? value = null;
            if (_values.Count > 0 && timeSegment >= 0)
            {
                if (timeSegment < _values.Count)
                {
                    value = _values[timeSegment];
                    GC.KeepAlive(this);
                    return value;
                }
                else if (timeSegment >= _values.Count)
                {
                    // Clamps to the last sample, so segments past the recorded range keep the
                    // final value.
                    var hold = _values;
                    value = hold[hold.Count-1];
                    GC.KeepAlive(this);
                    return value;
                }
            }
            GC.KeepAlive(this);
            return null;
        }

        public void SetValues(List<double> values)
        {
            _values = values;
        }

        public List<double> Values { get { return _values; } }
    }

    [Serializable]
    public partial class VectorValuePoint : ValuePoint
    {
        /// <summary>
        /// The constructor copies the given list, while SetVectors stores the caller's list itself.
        /// </summary>
        protected List<ValuePoint> _vectors;

        public VectorValuePoint(ValuePoint xyz, List<ValuePoint> vectors) : this(xyz)
        {
            _vectors = new List<ValuePoint>(vectors);
        }

        /// <summary>
        /// Follows the same rule as the scalar version: it returns the last vector past the end,
        /// and null when the list is empty or timeSegment is negative.
        /// </summary>
        public ValuePoint GetValueAtTime(int timeSegment)
        {
            if (_vectors.Count > 0 && timeSegment >= 0)
            {
                if (timeSegment < _vectors.Count)
                {
                    var value = _vectors[timeSegment];
                    GC.KeepAlive(this);
                    return value;
                }
                else if (timeSegment >= _vectors.Count)
                {
                    var hold = _vectors;
                    var value = hold[hold.Count - 1];
                    GC.KeepAlive(this);
                    return value;
                }
            }
            GC.KeepAlive(this);
            return null;
        }

        public void SetVectors(List<ValuePoint> vectors)
        {
            _vectors = vectors;
        }

        public List<ValuePoint> Values { get { return _vectors; } }
    }

    /// <summary>
    /// Keeps scalar points keyed by the hash of their coordinates.
    /// </summary>
    [Serializable]
    public class ScalarValueData : IValueData
    {
        public ScalarValueData(int simNum, int caseNum, int valueCode)
            : base(simNum, caseNum, valueCode)
        {
            _points = new Dictionary<int, ValuePoint>();
        }

        /// <summary>
        /// Null is ignored. A point whose coordinate hash is already a key is skipped, so the first
        /// point added under that key stays.
        /// </summary>
        public virtual void AddValuePoint(ScalarValuePoint valuePoint)
        {
            if (valuePoint != null)
            {
                int hash = ValuePoint.Hash(valuePoint.X, valuePoint.Y, valuePoint.Z);
                if (!_points.ContainsKey(hash))
                {
                    _points.Add(hash, valuePoint);
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Builds a new set on each call, holding the stored point instances cast back to
        /// ScalarValuePoint.
        /// </summary>
        public virtual HashSet<ScalarValuePoint> GetValuePoints()
        {
            var result = new HashSet<ScalarValuePoint>();
            foreach (var point in _points)
            {
                result.Add((ScalarValuePoint)point.Value);
            }
            GC.KeepAlive(this);
            return result;
        }
    }

    /// <summary>
    /// Keys vector points the same way ScalarValueData keys scalar points.
    /// </summary>
    [Serializable]
    public class VectorValueData : IValueData
    {
        public VectorValueData(int simNum, int caseNum, int valueCode)
            : base(simNum, caseNum, valueCode)
        {
            _points = new Dictionary<int, ValuePoint>();
        }

        /// <summary>
        /// Null is ignored, and the first point added under a coordinate hash is kept.
        /// </summary>
        public virtual void AddValuePoint(VectorValuePoint valuePoint)
        {
            if (valuePoint != null)
            {
                int hash = ValuePoint.Hash(valuePoint.X, valuePoint.Y, valuePoint.Z);
                if (!_points.ContainsKey(hash))
                {
                    _points.Add(hash, valuePoint);
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Builds a new set on each call, holding the stored point instances cast back to
        /// VectorValuePoint.
        /// </summary>
        public virtual HashSet<VectorValuePoint> GetValuePoints()
        {
            var result = new HashSet<VectorValuePoint>();
            foreach (var point in _points)
            {
                result.Add((VectorValuePoint)point.Value);
            }
            GC.KeepAlive(this);
            return result;
        }
    }

    /// <summary>
    /// Stores all the different values types.
    /// </summary>
    [Serializable]
    public class ValuesStorage
    {
        /// <summary>
        /// Keeps scalar and vector sets apart. Each is keyed by the three-number hash or, after a
        /// collision, by a later free key found by KeyOf.
        /// </summary>
        public Dictionary<int, ScalarValueData> _scalars;
        public Dictionary<int, VectorValueData> _vectors;

        public ValuesStorage()
        {
            _scalars = null;
            _vectors = null;
            _scalars = new Dictionary<int, ScalarValueData>();
            _vectors = new Dictionary<int, VectorValueData>();
        }

        /// <summary>
        /// Data sets whose numbers give the same hash take the next free keys: from the hash, this
        /// steps past the keys that hold other data sets.
        /// </summary>
        private static int KeyOf<T>(Dictionary<int, T> map, int hash, Func<T, bool> isSought) where T : IValueData
        {
            // Suppose the hash is 507473, that key holds a set with other numbers, and 507474 is
            // free: the result is 507474. A search stops at the first free key, which is also
            // where AddValue would have put the sought set.
            while (map.ContainsKey(hash) && !isSought(map[hash]))
                hash++;
            return hash;
        }

        /// <summary>
        /// Returns null when the probe reaches a free key without meeting a set that has these
        /// numbers.
        /// </summary>
        public virtual ScalarValueData GetScalarValue(int simNum, int caseNum, int valueCode)
        {
            int hash = KeyOf(_scalars, ScalarValueData.Hash(simNum, caseNum, valueCode), d => d.Is(simNum, caseNum, valueCode));
            if(_scalars.ContainsKey(hash))
            {
                var found = _scalars[hash];
                GC.KeepAlive(this);
                return found;
            }
            GC.KeepAlive(this);
            return null;
        }

        public virtual VectorValueData GetVectorValue(int simNum, int caseNum, int valueCode)
        {
            int hash = KeyOf(_vectors, IValueData.Hash(simNum, caseNum, valueCode), d => d.Is(simNum, caseNum, valueCode));
            if (_vectors.ContainsKey(hash))
            {
                var found = _vectors[hash];
                GC.KeepAlive(this);
                return found;
            }
            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Routes by exact runtime type, so a type derived from ScalarValueData or VectorValueData
        /// matches neither branch and is not stored. A set whose numbers are already present is not
        /// replaced.
        /// </summary>
        public virtual void AddValue(IValueData valueData)
        {
            if (valueData != null)
            {
                var t = typeof(ScalarValueData);
                if (valueData.GetType() == t)
                {
                    int hash = KeyOf(_scalars, valueData.GetHashCode(), d => d.Is(valueData));
                    if (!_scalars.ContainsKey(hash))
                    {
                        _scalars.Add(hash, (ScalarValueData)valueData);
                    }
                }
                else
                {
                    var t2 = typeof(VectorValueData);
                    if (valueData.GetType() == t2)
                    {
                        int hash = KeyOf(_vectors, valueData.GetHashCode(), d => d.Is(valueData));
                        if (!_vectors.ContainsKey(hash))
                        {
                            _vectors.Add(hash, (VectorValueData)valueData);
                        }
                    }
                }
            }
            GC.KeepAlive(this);
        }

        public virtual void Clear()
        {
            _scalars.Clear();
            _vectors.Clear();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Writes this whole object graph, including every data set and point, into an in-memory
        /// stream and returns its bytes. Deserialize reverses this.
        /// </summary>
        public virtual byte[] Serialize()
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            formatter.Serialize(stream, this);
            byte[] buffer = stream.ToArray();
            GC.KeepAlive(this);
            return buffer;
        }

        /// <summary>
        /// Reads a ValuesStorage from bytes made by Serialize and takes over its dictionaries. A
        /// type outside the binder's list makes the read throw SerializationException before Copy
        /// runs, so this storage keeps its contents.
        /// </summary>
        public virtual void Deserialize(byte[] buffer)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new StorageBinder();
            MemoryStream stream = new MemoryStream(buffer);
            var result = (ValuesStorage)formatter.Deserialize(stream);
            Copy(result);
        }

        /// <summary>
        /// Empties the current dictionaries and then replaces them with the other storage's
        /// instances, so both storages then share the same dictionaries.
        /// </summary>
        private void Copy(ValuesStorage other)
        {
            _scalars.Clear();
            _vectors.Clear();
            _scalars = other._scalars;
            _vectors = other._vectors;
        }

        /// <summary>
        /// Limits deserialization to the storage types and generic collections of them.
        /// </summary>
        private sealed class StorageBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the assembly-qualified name. It throws for names that do not resolve and
            /// for types that IsAllowed refuses.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("Unexpected type in stored values: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Judges arrays by their element type, and generic types by every type argument and
            /// then by their definition. For example, Dictionary&lt;int, ScalarValueData&gt;
            /// passes: int is primitive, ScalarValueData is in this assembly, and the open
            /// Dictionary is in System.Collections.Generic of the core library.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                if (type.IsPrimitive)
                {
                    return true;
                }
                if (type.IsGenericType)
                {
                    foreach (var argument in type.GetGenericArguments())
                    {
                        if (!IsAllowed(argument))
                        {
                            return false;
                        }
                    }
                    type = type.GetGenericTypeDefinition();
                }
                if (type.Assembly == typeof(ValuesStorage).Assembly)
                {
                    return true;
                }
                // typeof(object).Assembly is the core library, so this admits the
                // System.Collections.Generic types declared there.
                return type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic";
            }
        }
    }
}
