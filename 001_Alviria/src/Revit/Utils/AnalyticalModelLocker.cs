/*
 * Tracks named locks on the analytical model and the element ids added, modified or deleted while
 * it is locked. Lock and unlock both clear the three change lists, so recorded changes cover only
 * the span between those calls. Between them, the add methods record ids and the isElementChanged
 * and isElementsChanged queries check them. Every caller shares the one instance from Instance,
 * and each lock is identified by the descriptor that Lock returns.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Utils;

/// <summary>
/// Records who took a lock and when. The descriptor is a non-negative number below int.MaxValue,
/// drawn from a fresh Random per instance, and callers later pass it to unlock.
/// </summary>
internal class LockInfo
{
	private string lockerName_;

	/// <summary>
	/// Holds a boxed DateTime set to local time at construction.
	/// </summary>
	private ValueType lockDatetime_;

	private int descriptor_;

	public LockInfo(string lockerName)
	{
		lockerName_ = string.Empty;
		lockDatetime_ = null;
		descriptor_ = -1;
		lockerName_ = lockerName;
		DateTime now = DateTime.Now;
		lockDatetime_ = now;
		Random random = new Random();
		descriptor_ = random.Next(int.MaxValue);
		GC.KeepAlive(this);
	}

	public int Descriptor => descriptor_;

	public ValueType LockDateTime => lockDatetime_;

	public string LockerName => lockerName_;
}
public class AnalyticalModelLocker
{
	private Dictionary<string, LockInfo> activeLocks_;

	private List<ElementId> modifiedElements_;

	private List<ElementId> addedElements_;

	private List<ElementId> deletedElements_;

	/// <summary>
	/// The single shared instance, created once when the class is first used; the private
	/// constructors keep callers from making others.
	/// </summary>
	private static readonly AnalyticalModelLocker instance_ = new AnalyticalModelLocker();

	private AnalyticalModelLocker(AnalyticalModelLocker other)
	{
		activeLocks_ = null;
		modifiedElements_ = null;
		addedElements_ = null;
		deletedElements_ = null;
		throw new InvalidOperationException("singleton cannot be copy-constructed");
	}

	private AnalyticalModelLocker()
	{
		activeLocks_ = null;
		modifiedElements_ = null;
		addedElements_ = null;
		deletedElements_ = null;
		activeLocks_ = new Dictionary<string, LockInfo>();
		modifiedElements_ = new List<ElementId>();
		addedElements_ = new List<ElementId>();
		deletedElements_ = new List<ElementId>();
	}

	public static AnalyticalModelLocker Instance => instance_;

	public bool isElementChanged(Element element)
	{
		// A null or deleted element reports unchanged instead of throwing.
		if ((object)element != null && element.IsValidObject)
		{
			bool result = isElementChanged(element.Id);
			GC.KeepAlive(this);
			return result;
		}
		GC.KeepAlive(this);
		return false;
	}

	public bool isElementChanged(ElementId id)
	{
		// An id counts as changed if it is in any of the three lists; each Contains is a linear
		// scan.
		bool changed = modifiedElements_.Contains(id) || addedElements_.Contains(id) || deletedElements_.Contains(id);
		GC.KeepAlive(this);
		return changed;
	}

	public bool isElementsChanged(List<Element> elementsList)
	{
		// Stops at the first changed element; an empty list yields false.
		foreach (Element item in elementsList)
		{
			if (isElementChanged(item))
			{
				GC.KeepAlive(this);
				return true;
			}
		}
		return false;
	}

	public bool isElementsChanged(List<ElementId> elementIdsList)
	{
		foreach (ElementId item in elementIdsList)
		{
			if (isElementChanged(item))
			{
				GC.KeepAlive(this);
				return true;
			}
		}
		return false;
	}

	public void addModifiedElements(List<ElementId> elementsList)
	{
		foreach (ElementId item in elementsList)
		{
			// Duplicates are skipped, so each id appears at most once per list.
			if (!modifiedElements_.Contains(item))
			{
				modifiedElements_.Add(item);
			}
		}
		GC.KeepAlive(this);
	}

	public void addAddedElements(List<ElementId> elementsList)
	{
		foreach (ElementId item in elementsList)
		{
			if (!addedElements_.Contains(item))
			{
				addedElements_.Add(item);
			}
		}
		GC.KeepAlive(this);
	}

	public void addDeletedElements(List<ElementId> elementsList)
	{
		foreach (ElementId item in elementsList)
		{
			if (!deletedElements_.Contains(item))
			{
				deletedElements_.Add(item);
			}
		}
		GC.KeepAlive(this);
	}

	public bool isLocked()
	{
		bool result = activeLocks_.Count > 0;
		GC.KeepAlive(this);
		return result;
	}

	public int Lock(string lockerName)
	{
		// Every call, even for an already held lock, discards the changes recorded so far.
		modifiedElements_.Clear();
		addedElements_.Clear();
		deletedElements_.Clear();
		// Names are keyed in lower case, so "Calc" and "calc" share one lock. A repeated call
		// returns the existing descriptor and keeps the first lock time; a null name throws.
		if (!activeLocks_.ContainsKey(lockerName.ToLower()))
		{
			LockInfo value = new LockInfo(lockerName);
			activeLocks_.Add(lockerName.ToLower(), value);
		}
		int descriptor = activeLocks_[lockerName.ToLower()].Descriptor;
		GC.KeepAlive(this);
		return descriptor;
	}

	public bool unlock(int descriptor)
	{
		modifiedElements_.Clear();
		addedElements_.Clear();
		deletedElements_.Clear();
		string text = string.Empty;
		// Removes the first lock whose descriptor matches; an unknown descriptor returns false,
		// though the change lists were already cleared.
		foreach (KeyValuePair<string, LockInfo> activeLock in activeLocks_)
		{
			if (activeLock.Value.Descriptor == descriptor)
			{
				text = activeLock.Key;
				break;
			}
		}
		if (!string.IsNullOrEmpty(text))
		{
			activeLocks_.Remove(text);
			GC.KeepAlive(this);
			return true;
		}
		return false;
	}
}
