using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using RoomSplitter;
using GalvaVio.RevitMappingEditorDll.Properties;

internal partial class Module1
{
  internal unsafe static void* ReleaseJson5Section(JSON5Section* a, uint A_0)
  {
    krq(a);
    if ((A_0 & 1u) != 0u)
    {
      delete((void*)a, 8ul);
    }
    return (void*)a;
  }

  internal unsafe static void* ReleaseCfgParser(CfgParser* a, uint A_0)
  {
    krp(a);
    if ((A_0 & 1u) != 0u)
    {
      delete((void*)a, 8ul);
    }
    return (void*)a;
  }

  internal unsafe static std.gm* PassThroughGm(std.gm* a)
  {
    return a;
  }

  internal unsafe static std._Fake_proxy_ptr_impl* InitFakeProxy(std._Fake_proxy_ptr_impl* a, std._Fake_allocator* A_0, std._Container_base0* A_1)
  {
    return a;
  }

  internal unsafe static ulong MaxSize(std.gm* A_0)
  {
    return 9223372036854775807ul;
  }

  internal unsafe static std.gm* GnAsGm(std.gn* a)
  {
    return (std.gm*)a;
  }

  internal unsafe static std.gm* ElementPointerAsGm(std.ElementPointer* a)
  {
    return (std.gm*)a;
  }

  internal unsafe static ulong* MaxPointer(ulong* _Left, ulong* _Right)
  {
    if (*_Left >= *_Right)
    {
      return _Left;
    }
    return _Right;
  }

  internal unsafe static ulong* MinPointer(ulong* _Left, ulong* _Right)
  {
    if (*_Right >= *_Left)
    {
      return _Left;
    }
    return _Right;
  }

  internal static long MaxLong()
  {
    return long.MaxValue;
  }

  internal unsafe static ulong MaxElementPointerSize(std.ElementPointer* a)
  {
    return 9223372036854775806ul;
  }

  internal unsafe static void* AllocateBytes(ulong _Bytes)
  {
    return @new(_Bytes);
  }

  internal unsafe static void* AllocateBlock(ulong _Bytes)
  {
    if (_Bytes >= 4096ul)
    {
      return gdt(_Bytes);
    }
    if (_Bytes != 0ul)
    {
      return @new(_Bytes);
    }
    return null;
  }

  internal static ulong DoubleCount(ulong _Count)
  {
    if (_Count > 9223372036854775807ul)
    {
      geg();
    }
    return _Count * 2ul;
  }

  internal unsafe static char* AllocateCharBuffer(std.gm* a, ulong _Count)
  {
    if (_Count > 9223372036854775807ul)
    {
      geg();
    }
    ulong num = _Count * 2ul;
    void* result;
    if (num >= 4096ul)
    {
      result = gdt(num);
    }
    else if (num != 0ul)
    {
      result = @new(num);
    }
    else
    {
      result = null;
    }
    return (char*)result;
  }

  internal unsafe static char** PassThroughCharPtrRef(char** _Arg)
  {
    return _Arg;
  }

  internal unsafe static void CopyCharPointer(char** _Obj, char** a)
  {
    *(long*)_Obj = *(long*)a;
  }

  internal unsafe static void ReleaseCharBuffer(char* _Ptr, ulong _Size)
  {
  }

  internal unsafe static void ReleaseFakeProxy(std._Fake_proxy_ptr_impl* a)
  {
  }

  internal unsafe static std.gm* ForwardGm(std.gm* _Arg)
  {
    return _Arg;
  }

  internal unsafe static std.gm* ForwardGmAlt(std.gm* _Arg)
  {
    return _Arg;
  }

  internal unsafe static void AllocContainerProxy(std._Container_base0* a, std._Fake_allocator* A_0)
  {
  }

  internal unsafe static std.gy* ForwardGy(std.gy* _Val)
  {
    return _Val;
  }

  internal unsafe static std.gy* ForwardGyAlt(std.gy* _Val)
  {
    return _Val;
  }

  internal unsafe static void* @new(ulong _Size, void* _Where)
  {
    return _Where;
  }

  internal unsafe static char** ForwardCharPtrRef(char** _Val)
  {
    return _Val;
  }

  internal unsafe static char** ForwardCharPtrRefAlt(char** _Arg)
  {
    return _Arg;
  }

  internal unsafe static void CopyCharPointerAlt(char** _Obj, char** a)
  {
    *(long*)_Obj = *(long*)a;
  }

  internal unsafe static void SwapContainerProxy(std._Container_base0* a, std._Container_base0* A_0)
  {
  }

  internal unsafe static void SwapElementPointer(std.ElementPointer* a, std.ElementPointer* _Right)
  {
  }

  internal unsafe static void DestroyGyBuffer(std.gy._Bxty* a)
  {
  }

  internal unsafe static void DestroyGy(std.gy* a)
  {
  }

  internal unsafe static void DestroyGn(std.gn* a)
  {
  }

  internal unsafe static void OrphanAll(std._Container_base0* a)
  {
  }

  internal unsafe static std.gm* GnAsGmAlt(std.gn* a)
  {
    return (std.gm*)a;
  }

  internal unsafe static std.gm* ElementPointerAsGmAlt(std.ElementPointer* a)
  {
    return (std.gm*)a;
  }

  internal unsafe static void DestroyCharPtr(char** _Obj)
  {
  }

  internal unsafe static void TidyGy(std.gy* a)
  {
  }

  internal unsafe static void CopyUInt16(char* _Left, char* _Right)
  {
    *(ushort*)_Left = *(ushort*)_Right;
  }

  internal unsafe static char* ForwardCharPtr(char* _Ptr)
  {
    return _Ptr;
  }

  internal unsafe static void* @new(ulong __unnamed000, void* _Where, an.__clr_placement_new_t __unnamed002)
  {
    return _Where;
  }

  internal unsafe static void DestroyExceptionPtr(std.exception_ptr* a)
  {
    __ExceptionPtrDestroy((void*)a);
  }

  [SpecialName]
  internal unsafe static std.exception_ptr* AssignExceptionPtr(std.exception_ptr* a, std.exception_ptr* _Rhs)
  {
    __ExceptionPtrCopy((void*)a, (void*)_Rhs);
    return a;
  }

  internal unsafe static std._Iterator_base12* AssignIteratorBase(std._Iterator_base12* a, std._Iterator_base12* _Right)
  {
    *(long*)a = *(long*)_Right;
    return a;
  }

  [SpecialName]
  internal unsafe static std.ExactArgsHolder* AssignExactArgsHolder(std.ExactArgsHolder* a, std.ExactArgsHolder* A_0)
  {
    return a;
  }

  internal unsafe static void* ReleaseRevitMappingEditor(GalvaVio.RevitMappingEditorDll.RevitMappingEditorDll* a, uint A_0)
  {
    krx(a);
    if ((A_0 & 1u) != 0u)
    {
      delete((void*)a, 208ul);
    }
    return (void*)a;
  }

  internal unsafe static sbyte* DetachPointer(msclr.interop.details.jr* a)
  {
    long result = *(long*)a;
    *(long*)a = 0L;
    return (sbyte*)result;
  }

  internal unsafe static sbyte* GetPointer(msclr.interop.details.jr* a)
  {
    return (sbyte*)*(long*)a;
  }

  internal unsafe static void FreeHandle(msclr.interop.details.jr* a)
  {
    krv(*(long*)a);
  }

  internal unsafe static msclr.interop.details.jr* AllocateInto(msclr.interop.details.jr* a, ulong _size)
  {
    *(long*)a = (long)ksf(_size);
    return a;
  }

  internal unsafe static void DestroyKb(std.kb* a)
  {
  }

  internal unsafe static void DestroyKe(std.ke* a)
  {
  }

  internal unsafe static std.kl* Record24PAllocator(std.Record24P* a)
  {
    return (std.kl*)a;
  }

  internal unsafe static std.kl* CopyKlAllocator(std.kl* a, std.kl* _Al)
  {
    return a;
  }

  internal unsafe static std.kr* Record24TAllocator(std.Record24T* a)
  {
    return (std.kr*)a;
  }

  internal unsafe static std.kr* CopyKrAllocator(std.kr* a, std.kr* _Al)
  {
    return a;
  }

  internal unsafe static std.gm* CopyGmAllocator(std.gm* a, std.gm* _Al)
  {
    return a;
  }

  internal unsafe static std.ProxyHandle* RangeHandleAllocator(std.RangeHandle* a)
  {
    return (std.ProxyHandle*)a;
  }

  internal unsafe static std.ProxyHandle* RangeHandleAllocatorAlt(std.RangeHandle* a)
  {
    return (std.ProxyHandle*)a;
  }

  internal unsafe static void DestroyKeBuffer(std.ke._Bxty* a)
  {
  }

  internal unsafe static std.ProxyHandle* CopyProxyHandleAllocator(std.ProxyHandle* a, std.ProxyHandle* _Al)
  {
    return a;
  }

  [SpecialName]
  internal unsafe static std.kl* AssignKl(std.kl* a, std.kl* A_0)
  {
    return a;
  }

  [SpecialName]
  internal unsafe static std.kr* PassThroughKrPtr(std.kr* a, std.kr* A_0)
  {
    return a;
  }

  [SpecialName]
  internal unsafe static std.gm* AssignGm(std.gm* a, std.gm* A_0)
  {
    return a;
  }

  [SpecialName]
  internal unsafe static std.ProxyHandle* AssignProxyHandle(std.ProxyHandle* a, std.ProxyHandle* A_0)
  {
    return a;
  }

  internal unsafe static std.kl* LbAllocator(std.lb* a)
  {
    return (std.kl*)a;
  }

  internal unsafe static std.kl* Record24PAllocatorAlt(std.Record24P* a)
  {
    return (std.kl*)a;
  }

  internal unsafe static std.kr* LiAllocator(std.li* a)
  {
    return (std.kr*)a;
  }

  internal unsafe static std.kr* Record24TAllocatorAlt(std.Record24T* a)
  {
    return (std.kr*)a;
  }

  internal unsafe static std.ProxyHandle* KbAllocator(std.kb* a)
  {
    return (std.ProxyHandle*)a;
  }

  internal unsafe static std.ProxyHandle* KbAllocatorAlt(std.kb* a)
  {
    return (std.ProxyHandle*)a;
  }

  internal unsafe static void SwapRangeHandle(std.RangeHandle* a, std.RangeHandle* _Right)
  {
  }

  internal unsafe static void TidyKe(std.ke* a)
  {
  }

  internal unsafe static void CopySByte(sbyte* _Left, sbyte* _Right)
  {
    *_Left = *_Right;
  }

  internal unsafe static std.kl* LbAllocatorAlt(std.lb* a)
  {
    return (std.kl*)a;
  }

  internal unsafe static std.kr* LiAllocatorAlt(std.li* a)
  {
    return (std.kr*)a;
  }

  internal static ulong IdentityLength(ulong _Len)
  {
    return _Len;
  }

  internal unsafe static std.ProxyHandle* ForwardProxyHandle(std.ProxyHandle* _Arg)
  {
    return _Arg;
  }

  internal unsafe static void DestroyPropertyParameterRange(PropertyParameter** _First, PropertyParameter** _Last, std.kl* _Al)
  {
  }

  internal unsafe static void DestroySbytePtr(sbyte** _Obj)
  {
  }

  internal unsafe static void CopySbytePointer(sbyte** _Obj, sbyte** a)
  {
    *(long*)_Obj = *(long*)a;
  }

  internal unsafe static sbyte* ForwardSbytePtr(sbyte* _Ptr)
  {
    return _Ptr;
  }

  internal unsafe static std.ke* ForwardKe(std.ke* _Val)
  {
    return _Val;
  }

  internal unsafe static std.ke* ForwardKeAlt(std.ke* _Val)
  {
    return _Val;
  }

  internal unsafe static void FreeMdBuffer(std.md* a)
  {
    ulong num = (ulong)*(long*)a;
    if (num != 0ul)
    {
      ghy(num);
    }
  }

  internal unsafe static void FreeMeBuffer(std.me* a)
  {
    ulong num = (ulong)*(long*)a;
    if (num != 0ul)
    {
      ghv(num);
    }
  }

  internal unsafe static void ReserveIl(std.Record24P* a, ulong _Newcapacity)
  {
    if (_Newcapacity > 2305843009213693951ul)
    {
      gkf();
    }
    gkg(a, _Newcapacity);
  }

  internal unsafe static void ReserveIu(std.Record24T* a, ulong _Newcapacity)
  {
    if (_Newcapacity > 576460752303423487ul)
    {
      gki();
    }
    gkj(a, _Newcapacity);
  }

  internal unsafe static ulong MaxRangeHandleSize(std.RangeHandle* a)
  {
    return 9223372036854775807ul;
  }

  internal unsafe static void ReleaseSizedBuffer(sbyte* _Ptr, ulong _Size)
  {
  }

  internal unsafe static sbyte* AllocateSbyteBuffer(std.ProxyHandle* a, ulong _Count)
  {
    void* result;
    if (_Count >= 4096ul)
    {
      result = gdt(_Count);
    }
    else if (_Count != 0ul)
    {
      result = @new(_Count);
    }
    else
    {
      result = null;
    }
    return (sbyte*)result;
  }

  internal unsafe static std.ProxyHandle* PassThroughProxyHandle(std.ProxyHandle* a)
  {
    return a;
  }

  internal unsafe static ulong MaxIlCount(std.Record24P* a)
  {
    return 2305843009213693951ul;
  }

  internal unsafe static ulong MaxIuCount(std.Record24T* a)
  {
    return 576460752303423487ul;
  }

  internal unsafe static ulong MaxKuCount(std.ProxyHandle* A_0)
  {
    return ulong.MaxValue;
  }

  internal unsafe static ulong MaxKlCount(std.kl* A_0)
  {
    return 2305843009213693951ul;
  }

  internal unsafe static PropertyParameter** AllocateKlPointers(std.kl* a, ulong _Count)
  {
    if (_Count > 2305843009213693951ul)
    {
      geg();
    }
    ulong num = _Count * 8ul;
    void* result;
    if (num >= 4096ul)
    {
      result = gdt(num);
    }
    else if (num != 0ul)
    {
      result = @new(num);
    }
    else
    {
      result = null;
    }
    return (PropertyParameter**)result;
  }

  internal unsafe static ulong MaxKrCount(std.kr* A_0)
  {
    return 576460752303423487ul;
  }

  internal unsafe static std.ElementPointer* AllocateKrNodes(std.kr* a, ulong _Count)
  {
    if (_Count > 576460752303423487ul)
    {
      geg();
    }
    ulong num = _Count * 32ul;
    void* result;
    if (num >= 4096ul)
    {
      result = gdt(num);
    }
    else if (num != 0ul)
    {
      result = @new(num);
    }
    else
    {
      result = null;
    }
    return (std.ElementPointer*)result;
  }

  internal unsafe static std.kl* ForwardKl(std.kl* _Arg)
  {
    return _Arg;
  }

  internal unsafe static PropertyParameter*** ForwardPropertyParameterPtrRef(PropertyParameter*** _Arg)
  {
    return _Arg;
  }

  internal unsafe static PropertyParameter** UnwrapPropertyParameterIterator(PropertyParameter*** _It)
  {
    return (PropertyParameter**)*(long*)_It;
  }

  internal unsafe static PropertyParameter** DerefPropertyParameterPtr(PropertyParameter*** _Val)
  {
    return (PropertyParameter**)*(long*)_Val;
  }

  internal unsafe static std.kr* ForwardKr(std.kr* _Arg)
  {
    return _Arg;
  }

  internal unsafe static std.ElementPointer** ForwardElementPointerRef(std.ElementPointer** _Arg)
  {
    return _Arg;
  }

  internal unsafe static std.ElementPointer* UnwrapElementPointerIterator(std.ElementPointer** _It)
  {
    return (std.ElementPointer*)*(long*)_It;
  }

  internal unsafe static std.ProxyHandle* ForwardProxyHandleAlt(std.ProxyHandle* _Arg)
  {
    return _Arg;
  }

  internal unsafe static void CopySbytePointerAlt(sbyte** _Obj, sbyte** a)
  {
    *(long*)_Obj = *(long*)a;
  }

  internal unsafe static std.ElementPointer* ForwardElementPointer(std.ElementPointer* _Ptr)
  {
    return _Ptr;
  }

  internal unsafe static sbyte** ForwardSbytePtrRef(sbyte** _Val)
  {
    return _Val;
  }

  internal unsafe static sbyte** ForwardSbytePtrRefAlt(sbyte** _Arg)
  {
    return _Arg;
  }

  internal static ulong IdentityCount(ulong _Count)
  {
    return _Count;
  }

  internal static ulong ScaleByEight(ulong _Count)
  {
    if (_Count > 2305843009213693951ul)
    {
      geg();
    }
    return _Count * 8ul;
  }

  internal static ulong ScaleByThirtyTwo(ulong _Count)
  {
    if (_Count > 576460752303423487ul)
    {
      geg();
    }
    return _Count * 32ul;
  }

  internal unsafe static void DestroyNf(std.nf* a)
  {
  }

  internal unsafe static PropertyParameter*** ForwardPropertyParameterPtrRefAlt(PropertyParameter*** _Arg)
  {
    return _Arg;
  }

  internal unsafe static PropertyParameter** ForwardPropertyParameterPtr(PropertyParameter** _Ptr)
  {
    return _Ptr;
  }

  internal unsafe static std.ElementPointer** ForwardElementPointerRefAlt(std.ElementPointer** _Arg)
  {
    return _Arg;
  }

  internal unsafe static sbyte** PassThroughSbytePtrRef(sbyte** _Arg)
  {
    return _Arg;
  }

  internal unsafe static PropertyParameter** PassThroughPropertyParameterPtr(PropertyParameter** _Arg)
  {
    return _Arg;
  }

  internal unsafe static void ConstructPropertyParameterPtr(std.kl* __unnamed000, PropertyParameter** _Ptr, PropertyParameter** a)
  {
    *(long*)_Ptr = *(long*)a;
  }

  internal unsafe static std.ElementPointer* PassThroughElementPointer(std.ElementPointer* _Arg)
  {
    return _Arg;
  }

  internal unsafe static void ConstructElementPointer(std.kr* __unnamed000, std.ElementPointer* _Ptr, std.ElementPointer* a)
  {
    gdg(_Ptr, a);
  }

  internal static Tuple<int, int, int, int> ParseRGBA(string rgbaStr)
  {
    string[] array = rgbaStr.Split(new char[]
    {
      ','
    }, StringSplitOptions.RemoveEmptyEntries);
    if (array.Length == 4)
    {
      string text = array[0].Trim();
      string text2 = array[1].Trim();
      string text3 = array[2].Trim();
      string text4 = array[3].Trim();
      try
      {
        int item = int.Parse(text);
        int item2 = int.Parse(text2);
        int item3 = int.Parse(text3);
        int item4 = int.Parse(text4);
        return Tuple.Create<int, int, int, int>(item, item2, item3, item4);
      }
      catch (Exception)
      {
        return null;
      }
    }
    return null;
  }

  internal static List<Tuple<Face, Transform>> ExtractFacesWithTransforms(Element element, GeometryElement geometry, Transform transform)
  {
    List<Tuple<Face, Transform>> list = new List<Tuple<Face, Transform>>();
    if ((object)geometry != null)
    {
      using (IEnumerator<GeometryObject> enumerator2 = geometry.GetEnumerator())
      {
        while (enumerator2.MoveNext())
        {
          GeometryObject current = enumerator2.Current;
          if (current.GetType() == typeof(Face) || current.GetType().BaseType == typeof(Face))
          {
            list.Add(new Tuple<Face, Transform>((Face)current, transform));
          }
          else if (current.GetType() == typeof(Solid))
          {
            IEnumerator enumerator3 = ((Solid)current).Faces.GetEnumerator();
            try
            {
              while (enumerator3.MoveNext())
              {
                Face item = (Face)enumerator3.Current;
                list.Add(new Tuple<Face, Transform>(item, transform));
              }
            }
            finally
            {
              IDisposable disposable = enumerator3 as IDisposable;
              if (disposable != null)
              {
                disposable.Dispose();
              }
            }
          }
          else if (current.GetType() == typeof(GeometryInstance))
          {
            GeometryInstance geometryInstance = (GeometryInstance)current;
            Transform transform2;
            if (transform == null)
            {
              transform2 = geometryInstance.Transform;
            }
            else
            {
              transform2 = transform.Multiply(geometryInstance.Transform);
            }
            Transform transform3 = transform2;
            GeometryElement geometryElement = geometryInstance.GetSymbolGeometry();
            list.AddRange(ExtractFacesWithTransforms(element, geometryElement, transform3));
            list.AddRange(ExtractFacesWithTransforms(element, geometryInstance.GetInstanceGeometry(), null));
          }
        }
      }
    }
    return list;
  }

  internal static double AbsoluteValue(double _Xx)
  {
    return Math.Abs(_Xx);
  }

  internal unsafe static void DestroyRecord24F(std.Record24F* a)
  {
    gmw(a);
  }

  internal unsafe static void DestroyRecord24J(std.Record24J* a)
  {
    gmx(a);
  }

  internal unsafe static CHole** GetHoles(std.Record24G* a)
  {
    return (CHole**)*(long*)a;
  }

  internal unsafe static void DestroyRecord24G(std.Record24G* a)
  {
    gmy(a);
  }

  internal unsafe static CRoom** GetRooms(std.Record24I* a)
  {
    return (CRoom**)*(long*)a;
  }

  internal unsafe static void DestroyRecord24I(std.Record24I* a)
  {
    gmz(a);
  }

  internal unsafe static CPoint* GetPoints(std.Record24H* a)
  {
    return (CPoint*)*(long*)a;
  }

  internal unsafe static void DestroyRecord24W(std.Record24W* a)
  {
    gna(a);
  }

  internal unsafe static void DestroyRecord24K(std.Record24K* a)
  {
    gnb(a);
  }

  internal unsafe static std.qu* Record24FAllocator(std.Record24F* a)
  {
    return (std.qu*)a;
  }

  internal unsafe static std.qv* Record24JAllocator(std.Record24J* a)
  {
    return (std.qv*)a;
  }

  internal unsafe static std.qw* Record24GAllocator(std.Record24G* a)
  {
    return (std.qw*)a;
  }

  internal unsafe static std.qx* Record24IAllocator(std.Record24I* a)
  {
    return (std.qx*)a;
  }

  internal unsafe static std.qy* Record24WAllocator(std.Record24W* a)
  {
    return (std.qy*)a;
  }

  internal unsafe static std.ra* Record24KAllocator(std.Record24K* a)
  {
    return (std.ra*)a;
  }

  internal unsafe static std.qu* RbAllocator(std.rb* a)
  {
    return (std.qu*)a;
  }

  internal unsafe static std.qv* RcAllocator(std.rc* a)
  {
    return (std.qv*)a;
  }

  internal unsafe static std.qw* RdAllocator(std.rd* a)
  {
    return (std.qw*)a;
  }

  internal unsafe static std.qx* ReAllocator(std.re* a)
  {
    return (std.qx*)a;
  }

  internal unsafe static std.qy* RfAllocator(std.rf* a)
  {
    return (std.qy*)a;
  }

  internal unsafe static std.ra* RgAllocator(std.rg* a)
  {
    return (std.ra*)a;
  }

  internal unsafe static void DestroyGroupRange(CGroup** _First, CGroup** _Last, std.qu* _Al)
  {
  }

  internal unsafe static void DestroyHoleRange(CHole** _First, CHole** _Last, std.qw* _Al)
  {
  }

  internal unsafe static void DestroyRoomRange(CRoom** _First, CRoom** _Last, std.qx* _Al)
  {
  }

  internal unsafe static std.qu* PassThroughQu(std.qu* a)
  {
    return a;
  }

  internal unsafe static std.qv* PassThroughQv(std.qv* a)
  {
    return a;
  }

  internal unsafe static std.qw* PassThroughQw(std.qw* a)
  {
    return a;
  }

  internal unsafe static std.qx* PassThroughQx(std.qx* a)
  {
    return a;
  }

  internal unsafe static std.qy* PassThroughQy(std.qy* a)
  {
    return a;
  }

  internal unsafe static CRoomNode* ForwardRoomNode(CRoomNode* _Ptr)
  {
    return _Ptr;
  }

  internal unsafe static std.Record16B* ForwardRecord16B(std.Record16B* _Ptr)
  {
    return _Ptr;
  }

  internal unsafe static CRoomTypeMask* ForwardRoomTypeMask(CRoomTypeMask* _Ptr)
  {
    return _Ptr;
  }

  internal unsafe static void DestroyRoomTypeMask(std.ra* __unnamed000, CRoomTypeMask* _Ptr)
  {
    gox(_Ptr, 0U);
  }

  internal unsafe static void FreeRecord24T(std.Record24T* a)
  {
    ghy(a);
  }

  internal unsafe static std.ld* LpAllocator(std.lp* a)
  {
    return (std.ld*)a;
  }

  internal unsafe static std.ld* IntBucketAllocator(std.IntBucket* a)
  {
    return (std.ld*)a;
  }

  internal unsafe static void DestroyIntRange(int* _First, int* _Last, std.ld* _Al)
  {
  }

  internal unsafe static void DestroyIntBucket(std.IntBucket* a)
  {
    gpj(a);
  }

  internal unsafe static CPoint* GetCPointAt(std.Record24H* a, ulong _Pos)
  {
    return (CPoint*)((long)(_Pos * 24ul) + *(long*)a);
  }

  internal static Plane createAngleCutPlane(XYZ pt1, XYZ pt2)
  {
    XYZ xYZ = pt1.Subtract(pt2).Normalize().Negate();
    double num = pt1.DistanceTo(pt2) * 0.1;
    XYZ origin = pt1.Add(xYZ.Multiply(num));
    return Plane.CreateByNormalAndOrigin(pt1.Subtract(pt2).Normalize().Negate(), origin);
  }

  internal unsafe static void ConvertToSbNode(std.rs* a)
  {
    gqj((std.ry*)a, (std.sb*)a);
  }

  internal unsafe static std.ru* GetNodeValue(std.rt* a)
  {
    return (std.ru*)(*(long*)a + 32L);
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool IsEqualIterator(std.rv* a, std.rv* _Right)
  {
    return *(long*)a != *(long*)_Right;
  }

  internal unsafe static std.rt* GetHeadIterator(std.rw* a, std.rt* b)
  {
    *(long*)b = *(long*)a;
    return b;
  }

  internal unsafe static void ConvertToSbNodeAlt(std.rw* a)
  {
    gqj((std.ry*)a, (std.sb*)a);
  }

  internal unsafe static std.rt* InitRtIterator(std.rt* a, std.rx* A_0, std.ry* A_1)
  {
    *(long*)a = (long)A_0;
    return a;
  }

  internal unsafe static std.rv* InitRvIterator(std.rv* a, std.rx* A_0, std.ry* A_1)
  {
    *(long*)a = (long)A_0;
    return a;
  }

  internal unsafe static std.ru* ForwardRu(std.ru* _Val)
  {
    return _Val;
  }

  internal unsafe static std.ru* GetNodeValueAlt(std.rt* a)
  {
    return (std.ru*)(*(long*)a + 32L);
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool IsEqualIteratorAlt(std.rv* a, std.rv* _Right)
  {
    return *(long*)a == *(long*)_Right;
  }

  internal unsafe static std.sa* InitSaIterator(std.sa* a, std.rx* _Pnode, std.ry* _Plist)
  {
    *(long*)a = (long)_Pnode;
    return a;
  }

  internal unsafe static std.ry* RwAsRy(std.rw* a)
  {
    return (std.ry*)a;
  }

  internal unsafe static std.sb* RwAsSb(std.rw* a)
  {
    return (std.sb*)a;
  }

  internal unsafe static std.sb* RwAsSbAlt(std.rw* a)
  {
    return (std.sb*)a;
  }

  internal unsafe static std.sb* CopySbAllocator(std.sb* a, std.sb* _Al)
  {
    return a;
  }

  [SpecialName]
  internal unsafe static std.sb* AssignSb(std.sb* a, std.sb* A_0)
  {
    return a;
  }

  internal unsafe static std.ru* GetRvNodeValue(std.rv* a)
  {
    return (std.ru*)(*(long*)a + 32L);
  }

  internal unsafe static std.sb* SdAsSb(std.sd* a)
  {
    return (std.sb*)a;
  }

  internal unsafe static std.sb* SdAsSbAlt(std.sd* a)
  {
    return (std.sb*)a;
  }

  internal unsafe static std.ru* ForwardRuAlt(std.ru* _Val)
  {
    return _Val;
  }

  internal unsafe static std.ry* ForwardRy(std.ry* _Val)
  {
    return _Val;
  }

  internal unsafe static std.ry* RwAsRyAlt(std.rw* a)
  {
    return (std.ry*)a;
  }

  internal unsafe static std.ki* GetKeyCompare(std.rw* a, std.ki* b)
  {
    return b;
  }

  internal unsafe static std.ki* RwAsKi(std.rw* a)
  {
    return (std.ki*)a;
  }

  internal unsafe static std.ki* SfAsKi(std.sf* a)
  {
    return (std.ki*)a;
  }

  internal unsafe static std.sb* ForwardSb(std.sb* _Arg)
  {
    return _Arg;
  }

  internal unsafe static void FreeRxNodes(std.sb* _Al, std.rx* _Ptr)
  {
    delete((void*)_Ptr, 72ul);
  }

  internal unsafe static std.ry* ForwardRyAlt(std.ry* _Val)
  {
    return _Val;
  }

  internal unsafe static std.rx* AllocateRxNodes(std.sb* a, ulong _Count)
  {
    if (_Count > 256204778801521550ul)
    {
      geg();
    }
    ulong num = _Count * 72ul;
    void* result;
    if (num >= 4096ul)
    {
      result = gdt(num);
    }
    else if (num != 0ul)
    {
      result = @new(num);
    }
    else
    {
      result = null;
    }
    return (std.rx*)result;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool IsLessThan(std.ki* a, std.ElementPointer* _Left, std.ElementPointer* _Right)
  {
    return grs(_Left, _Right) < 0;
  }

  internal unsafe static std.ki* ForwardKi(std.ki* _Arg)
  {
    return _Arg;
  }

  internal unsafe static std._One_then_variadic_args_t* ForwardVariadicArgsTag(std._One_then_variadic_args_t* _Arg)
  {
    return _Arg;
  }

  internal unsafe static std.ElementPointer* AsEbPointer(std.ru* _Val)
  {
    return (std.ElementPointer*)_Val;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool IsLessThanPointers(std.ElementPointer* _Left, std.ElementPointer* _Right)
  {
    return grs(_Left, _Right) < 0;
  }

  internal unsafe static std.rx* ExchangeRxPointer(std.rx** _Val, std.rx** _New_val)
  {
    long num = *(long*)_Val;
    *(long*)_Val = *(long*)_New_val;
    return (std.rx*)num;
  }

  internal unsafe static void DestroyRxPtr(std.rx** _Obj)
  {
  }

  internal unsafe static void CopyRxPointer(std.rx** _Obj, std.rx** a)
  {
    *(long*)_Obj = *(long*)a;
  }

  internal static ulong ScaleBySeventyTwo(ulong _Count)
  {
    if (_Count > 256204778801521550ul)
    {
      geg();
    }
    return _Count * 72ul;
  }

  internal unsafe static std.rx* BuyNode(std.rw* a, std.ru* _Val)
  {
    long num = *(long*)a;
    return gse((std.sb*)a, num, _Val);
  }

  internal unsafe static std.rx** ForwardRxPtrRef(std.rx** _Val)
  {
    return _Val;
  }

  internal unsafe static std.rx** ForwardRxPtrRefAlt(std.rx** _Arg)
  {
    return _Arg;
  }

  internal unsafe static void OrphanRxNode(std.ry* a, std.rx* _Ptr)
  {
  }

  internal unsafe static std.rx* BuyNodeAlt(std.rw* a, std.ru* b)
  {
    long num = *(long*)a;
    return gse((std.sb*)a, num, b);
  }

  internal unsafe static std.ru* PassThroughRu(std.ru* _Arg)
  {
    return _Arg;
  }

  internal unsafe static void CopyRxPointerAlt(std.rx** _Obj, std.rx** a)
  {
    *(long*)_Obj = *(long*)a;
  }

  internal unsafe static std.rx* ExchangeRxPointerAlt(std.rx** _Val, void** _New_val)
  {
    long num = *(long*)_Val;
    *(long*)_Val = *(long*)_New_val;
    return (std.rx*)num;
  }

  internal unsafe static std.rx** PassThroughRxPtrRef(std.rx** _Arg)
  {
    return _Arg;
  }

  internal unsafe static void AdoptIterator(std._Iterator_base0* a, void* A_0)
  {
  }

  internal unsafe static ulong HashKey(std.sj* a, std.ElementPointer* _Keyval)
  {
    return gss(_Keyval);
  }

  internal unsafe static int* GetIntData(std.IntBucket* a)
  {
    return (int*)*(long*)a;
  }

  internal unsafe static void* ReleaseLightClassificators(LightClassificators* a, uint A_0)
  {
    gme(a);
    if ((A_0 & 1u) != 0u)
    {
      delete((void*)a, 120ul);
    }
    return (void*)a;
  }

  internal unsafe static void FinalizeSl(std.Record24E* a)
  {
    gti(a);
  }
}
