// Stand-in for the Revit API (not the host's code): curves (Curve, Line, Arc), projection and intersection results.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
	public enum SetComparisonResult { LeftEmpty = 2, RightEmpty = 4, BothEmpty = 6, Subset = 8, Superset = 16, Overlap = 32, Disjoint = 64, Equal = 128 }

	public class IntersectionResult
	{
		public XYZ XYZPoint { get; set; }
		public UV UVPoint { get; set; }
		public double Parameter { get; set; }
		public double Distance { get; set; }
		public Edge EdgeObject { get; set; }
		public double EdgeParameter { get; set; }
	}

	public class IntersectionResultArray : IEnumerable<IntersectionResult>
	{
		internal readonly List<IntersectionResult> Items = new List<IntersectionResult>();
		public int Size => Items.Count;
		public bool IsEmpty => Items.Count == 0;
		[System.Runtime.CompilerServices.IndexerName("At")] public IntersectionResult this[int i] => Items[i];
		public IntersectionResult get_Item(int i) => Items[i];
		public void Append(IntersectionResult r) => Items.Add(r);
		public IEnumerator<IntersectionResult> GetEnumerator() => Items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
	}

	public abstract class Curve : GeometryObject
	{
		public const double ShortTolerance = 1.0 / 256;
		protected double t0, t1;
		public bool IsBound { get; protected set; } = true;
		public abstract XYZ RawPoint(double t);
		public abstract XYZ RawDerivative(double t);
		public abstract Curve CreateTransformed(Transform t);
		protected abstract Curve Copy();
		public abstract double Length { get; }
		internal override GeometryObject Transformed(Transform t) => CreateTransformed(t);
		internal override IEnumerable<XYZ> BoxPoints() => Tessellate();
		public double ApproximateLength => Length;
		public bool IsCyclic => this is Arc;
		public double Period => IsCyclic ? 2 * Math.PI : 0;
		public XYZ GetEndPoint(int i) => RawPoint(i == 0 ? t0 : t1);
		public double GetEndParameter(int i) => i == 0 ? t0 : t1;
		public double ComputeNormalizedParameter(double raw) => (raw - t0) / (t1 - t0);
		public double ComputeRawParameter(double norm) => t0 + norm * (t1 - t0);
		public XYZ Evaluate(double p, bool normalized) => RawPoint(normalized ? ComputeRawParameter(p) : p);
		/// <summary>
		/// BasisY is a central finite difference of the first derivative and BasisZ is always zero
		/// here, whereas Revit returns the exact second and third derivatives.
		/// </summary>
		public Transform ComputeDerivatives(double p, bool normalized)
		{
			double t = normalized ? ComputeRawParameter(p) : p, h = 1e-6;
			var t2 = Transform.Identity; t2.Origin = RawPoint(t); t2.BasisX = RawDerivative(t);
			t2.BasisY = (RawDerivative(t + h) - RawDerivative(t - h)) / (2 * h); t2.BasisZ = XYZ.Zero;
			return t2;
		}
		public Curve Clone() => Copy();
		public void MakeBound(double a, double b) { t0 = a; t1 = b; IsBound = true; }
		public void MakeUnbound() { IsBound = false; }
		public abstract Curve CreateReversed();
		protected virtual int Segments => 1;
		public IList<XYZ> Tessellate()
		{
			int n = Segments; var l = new List<XYZ>();
			for (int i = 0; i <= n; i++) l.Add(RawPoint(t0 + (t1 - t0) * i / n));
			return l;
		}
		// closest parameter by sampling then refining (exact for lines, overridden there)
		protected virtual double Closest(XYZ p)
		{
			int n = 64; double best = t0, bd = double.MaxValue;
			for (int i = 0; i <= n; i++) { double t = t0 + (t1 - t0) * i / n, d = RawPoint(t).DistanceTo(p); if (d < bd) { bd = d; best = t; } }
			double step = (t1 - t0) / n;
			for (int k = 0; k < 40; k++, step /= 2)
				foreach (var t in new[] { best - step, best + step })
					if (t >= t0 && t <= t1 && RawPoint(t).DistanceTo(p) < bd) { bd = RawPoint(t).DistanceTo(p); best = t; }
			return best;
		}
		public IntersectionResult Project(XYZ p)
		{
			double t = Closest(p); var q = RawPoint(t);
			return new IntersectionResult { XYZPoint = q, Parameter = t, Distance = q.DistanceTo(p) };
		}
		public double Distance(XYZ p) => Project(p).Distance;
		public SetComparisonResult Intersect(Curve other) => Intersect(other, out _);
		public SetComparisonResult Intersect(Curve other, out IntersectionResultArray results)
		{
			results = new IntersectionResultArray();
			const double tol = 1e-6;
			// Both curves are compared as tessellated polylines, so points found on arcs lie on
			// chords and are approximate, whereas Revit intersects the true curves.
			var a = Tessellate(); var b = other.Tessellate();
			bool OnOther(XYZ p) => other.Project(p).Distance < tol;
			bool OnThis(XYZ p) => Project(p).Distance < tol;
			bool thisIn = Enumerable.Range(0, 9).All(i => OnOther(Evaluate(i / 8.0, true)));
			bool otherIn = Enumerable.Range(0, 9).All(i => OnThis(other.Evaluate(i / 8.0, true)));
			if (thisIn && otherIn) return SetComparisonResult.Equal;
			if (thisIn) return SetComparisonResult.Subset;
			if (otherIn) return SetComparisonResult.Superset;
			for (int i = 0; i + 1 < a.Count; i++)
				for (int j = 0; j + 1 < b.Count; j++)
				{
					var r = SegSeg(a[i], a[i + 1], b[j], b[j + 1], tol);
					if (r != null && !results.Any(x => x.XYZPoint.IsAlmostEqualTo(r, tol)))
					{
						var pr = Project(r);
						results.Append(new IntersectionResult { XYZPoint = r, Parameter = pr.Parameter, UVPoint = new UV(pr.Parameter, other.Project(r).Parameter) });
					}
				}
			return results.Size > 0 ? SetComparisonResult.Overlap : SetComparisonResult.Disjoint;
		}
		internal static XYZ SegSeg(XYZ p1, XYZ p2, XYZ q1, XYZ q2, double tol)
		{
			XYZ d1 = p2 - p1, d2 = q2 - q1, r = p1 - q1;
			double a = d1.DotProduct(d1), e = d2.DotProduct(d2), f = d2.DotProduct(r), c = d1.DotProduct(r), b = d1.DotProduct(d2), den = a * e - b * b;
			double s, t;
			if (den < 1e-14 * a * e)
			{
				// parallel: overlap only if collinear; report the first end lying on the other
				foreach (var p in new[] { p1, p2 }) if (PointSeg(p, q1, q2) < tol) return p;
				foreach (var p in new[] { q1, q2 }) if (PointSeg(p, p1, p2) < tol) return p;
				return null;
			}
			s = Math.Max(0, Math.Min(1, (b * f - c * e) / den));
			t = Math.Max(0, Math.Min(1, (b * s + f) / e));
			s = Math.Max(0, Math.Min(1, (b * t - c) / a));
			XYZ x = p1 + d1 * s, y = q1 + d2 * t;
			return x.DistanceTo(y) < tol ? x : null;
		}
		internal static double PointSeg(XYZ p, XYZ a, XYZ b)
		{
			var d = b - a; double l = d.DotProduct(d), t = l < 1e-18 ? 0 : Math.Max(0, Math.Min(1, (p - a).DotProduct(d) / l));
			return p.DistanceTo(a + d * t);
		}
	}

	public class Line : Curve
	{
		public XYZ Origin { get; private set; }
		public XYZ Direction { get; private set; }
		Line(XYZ o, XYZ d, double a, double b, bool bound) { Origin = o; Direction = d; t0 = a; t1 = b; IsBound = bound; }
		public static Line CreateBound(XYZ p0, XYZ p1)
		{
			var d = p1 - p0;
			if (d.GetLength() < ShortTolerance) throw new ArgumentException("Curve length is too small for Revit's tolerance (as identified by Application.ShortCurveTolerance).");
			return new Line(p0, d.Normalize(), 0, d.GetLength(), true);
		}
		internal static Line Make(XYZ p0, XYZ p1) { var d = p1 - p0; return new Line(p0, d.Normalize(), 0, d.GetLength(), true); }
		/// <summary>
		/// The unbound line keeps parameters of -1e9 to 1e9 here, so GetEndPoint and Tessellate
		/// return finite far points, whereas Revit throws for end points of an unbound curve.
		/// </summary>
		public static Line CreateUnbound(XYZ origin, XYZ dir) => new Line(origin, dir.Normalize(), -1e9, 1e9, false);
		public override XYZ RawPoint(double t) => Origin + Direction * t;
		public override XYZ RawDerivative(double t) => Direction;
		public override double Length => IsBound ? t1 - t0 : double.PositiveInfinity;
		protected override double Closest(XYZ p) { var t = (p - Origin).DotProduct(Direction); return IsBound ? Math.Max(t0, Math.Min(t1, t)) : t; }
		public override Curve CreateTransformed(Transform tr) { var o = tr.OfPoint(Origin); var d = tr.OfVector(Direction); double s = d.GetLength(); return new Line(o, d / s, t0 * s, t1 * s, IsBound); }
		protected override Curve Copy() => new Line(Origin, Direction, t0, t1, IsBound);
		public override Curve CreateReversed() => new Line(RawPoint(t1), -Direction, 0, t1 - t0, IsBound);
	}

	public class Arc : Curve
	{
		public XYZ Center { get; private set; }
		public double Radius { get; private set; }
		public XYZ XDirection { get; private set; }
		public XYZ YDirection { get; private set; }
		public XYZ Normal => XDirection.CrossProduct(YDirection);
		Arc(XYZ c, double r, XYZ x, XYZ y, double a, double b) { Center = c; Radius = r; XDirection = x; YDirection = y; t0 = a; t1 = b; }
		/// <summary>
		/// The axes are only normalized here, whereas Revit also requires them to be perpendicular
		/// and throws otherwise.
		/// </summary>
		public static Arc Create(XYZ center, double r, double a, double b, XYZ x, XYZ y) => new Arc(center, r, x.Normalize(), y.Normalize(), a, b);
		public static Arc Create(Plane pl, double r, double a, double b) => new Arc(pl.Origin, r, pl.XVec, pl.YVec, a, b);
		public static Arc Create(XYZ end0, XYZ end1, XYZ mid)
		{
			XYZ u = end1 - end0, v = mid - end0, n = u.CrossProduct(v);
			if (n.GetLength() < 1e-12) throw new ArgumentException("Points are collinear.");
			var c = end0 + (n.CrossProduct(u) * v.DotProduct(v) + v.CrossProduct(n) * u.DotProduct(u)) / (2 * n.DotProduct(n));
			var x = (end0 - c).Normalize(); var y = n.Normalize().CrossProduct(x);
			var arc = new Arc(c, c.DistanceTo(end0), x, y, 0, 0);
			if (arc.Angle(mid) > arc.Angle(end1)) arc.YDirection = -y;
			arc.t1 = arc.Angle(end1);
			return arc;
		}
		double Angle(XYZ p) { var d = p - Center; var a = Math.Atan2(d.DotProduct(YDirection), d.DotProduct(XDirection)); return a < 0 ? a + 2 * Math.PI : a; }
		public override XYZ RawPoint(double t) => Center + XDirection * (Radius * Math.Cos(t)) + YDirection * (Radius * Math.Sin(t));
		public override XYZ RawDerivative(double t) => XDirection * (-Radius * Math.Sin(t)) + YDirection * (Radius * Math.Cos(t));
		public override double Length => Radius * (t1 - t0);
		protected override int Segments => Math.Max(4, (int)Math.Ceiling((t1 - t0) / (Math.PI / 24)));
		public override Curve CreateTransformed(Transform tr) { var x = tr.OfVector(XDirection); double s = x.GetLength(); return new Arc(tr.OfPoint(Center), Radius * s, x / s, tr.OfVector(YDirection) / s, t0, t1); }
		protected override Curve Copy() => new Arc(Center, Radius, XDirection, YDirection, t0, t1);
		public override Curve CreateReversed() => new Arc(Center, Radius, XDirection, -YDirection, -t1, -t0);
	}
}
