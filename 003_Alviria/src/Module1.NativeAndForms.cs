/*
 * Two groups of static helpers share this part of Module1. The first works on raw pointers to
 * native records. Most of these methods return their argument unchanged or reinterpret the same
 * address as another record type. Some read, swap or clear the first 8-byte word of a record, and
 * the Allocate methods turn an element count into a byte size, check the count against a limit for
 * that element size, and choose lqg, @new or null by the size. The second group builds WPF
 * controls for forms: a grid sized up front and filled through AddToGreed, read-only TextBox
 * labels, text, combo, date and image-button controls, and two event handlers that the builders
 * attach.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

internal partial class Module1
{
	/// <summary>
	/// Only a negative result from mgw counts as less; zero and positive results both mean not
	/// less.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsLessPointer(std.CallbackFn* _Left, std.CallbackFn* _Right)
	{
		return mgw(_Left, _Right) < 0;
	}

	/// <summary>
	/// Same test as IsLessPointer; holder is never read.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsLessPointerTagged(std.FacetHolder* holder, std.CallbackFn* _Left, std.CallbackFn* _Right)
	{
		return mgw(_Left, _Right) < 0;
	}

	internal static unsafe std.CallbackFn* PassThroughFn(std.CallbackFn* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// memmove copies _Count bytes correctly even when the two ranges overlap, and the destination
	/// is returned so calls can chain.
	/// </summary>
	internal unsafe static sbyte* CopyChars(sbyte* _First1, sbyte* _First2, ulong _Count)
	{
		memmove(_First1, _First2, _Count);
		return _First1;
	}


	/// <summary>
	/// A result of 65535, the value GetWeofValue returns, counts as a failed write; any other
	/// result counts as success.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool WriteWideChar([MarshalAs(UnmanagedType.U2)] char _Wchar, _iobuf* _File)
	{
		return fputwc(_Wchar, _File) != 65535;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool UngetWideChar(char* _Wchar, _iobuf* _File)
	{

		// The char is reread as its 16-bit code before it is pushed back; 65535 from ungetwc means
		// the push-back failed.
		return ungetwc(*(ushort*)_Wchar, _File) != 65535;
	}

	internal unsafe static std.ReadyState* IdentityReadyState(std.ReadyState* state)
	{
		return state;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ReadWideChar(char* _Wchar, _iobuf* _File)
	{
		// The result is cut to 16 bits first, so 65535 is the only failure value checked; on
		// failure *_Wchar is left unchanged.
		char c = (char)fgetwc(_File);
		if (c == 65535)
		{
			return false;
		}

		*(ushort*)_Wchar = (ushort)c;
		return true;
	}

	[return: MarshalAs(UnmanagedType.U2)]
	internal unsafe static char ReadCharValue(ushort* _Meta)
	{
		return (char)(*_Meta);
	}

	internal unsafe static ushort ReadUnsignedChar(char* _Ch)
	{
		return *(ushort*)_Ch;
	}

	/// <summary>
	/// Returns 65535, the failure code that the wide-char read, write and unget helpers compare
	/// against.
	/// </summary>
	internal static ushort GetWeofValue()
	{
		return ushort.MaxValue;
	}


	/// <summary>
	/// Compares the two 16-bit values the pointers refer to, not the pointers themselves.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AreEqualChars(ushort* _Left, ushort* _Right)
	{
		return *_Left == *_Right;
	}

	/// <summary>
	/// Has no body, so neither pointer is touched.
	/// </summary>
	internal unsafe static void ResetCharRange(sbyte** _First2, sbyte** _Last2)
	{
	}
	/// <summary>
	/// Returns a pointer, not a value, and ties go to _Left: with *_Left = 5 and *_Right = 5 the
	/// result is _Left, since only a strictly smaller right value wins.
	/// </summary>
	internal unsafe static long* MinLong(long* _Left, long* _Right)
	{
		long* result;
		if (*_Right < *_Left)
		{
			result = _Right;
		}
		else
		{
			result = _Left;
		}

		return result;
	}

	internal unsafe static std._Facet_base** IdentityFacetBase(std._Facet_base** _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// The tag is ignored; the 8-byte value stored at _Val1 becomes the first word of storage.
	/// </summary>
	internal unsafe static std.ZeroPairStorage* ConstructFromFacet(std.ZeroPairStorage* storage, std._Zero_then_variadic_args_t tag, std._Facet_base** _Val1)
	{
		*(long*)storage = *(long*)_Val1;
		return storage;
	}
	/// <summary>
	/// Stores the pointer itself, where ConstructFromFacet stores the value its argument points to.
	/// </summary>
	internal unsafe static std.PointerStorage* ConstructFromPointer(std.PointerStorage* storage, std._Facet_base* _Ptr)
	{
		*(long*)storage = (long)_Ptr;
		return storage;
	}
	internal unsafe static std.PairView* CastToPairView(std.ZeroPairStorage* storage)
	{
		return (std.PairView*)storage;
	}
	/// <summary>
	/// The old first word of *_Val is read before the new one from _New_val is written, and that
	/// old value is returned.
	/// </summary>
	internal unsafe static std._Facet_base* ExchangeFacetPointer(std._Facet_base** _Val, void** _New_val)
	{
		long num = (long)(*(std._Facet_base***)_Val);
		*(std._Facet_base***)_Val = *(std._Facet_base***)_New_val;
		return (std._Facet_base*)num;
	}
	/// <summary>
	/// Hands back the stored pointer and zeroes the slot, so the storage no longer refers to it
	/// after the move.
	/// </summary>
	internal unsafe static std._Facet_base* MoveOutPointer(std.PointerStorage* storage)
	{
		long num = *(long*)storage;
		*(long*)storage = 0;
		return (std._Facet_base*)num;
	}
	/// <summary>
	/// The container's start address is passed both as node header and as allocator, so the two
	/// records share that address.
	/// </summary>
	internal unsafe static void InitializeContainerNode(std.ContainerBase* container)
	{
		mkd((std.NativeRecord16_22*)container, (std.NodeAllocator*)container);
	}
	internal unsafe static std.FacetHolder* IdentityFacetHolder(std.FacetHolder* _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.NodeAllocator* IdentityAllocator(std.NodeAllocator* allocator)
	{
		return allocator;
	}
	/// <summary>
	/// Gives the byte size for _Count 96-byte nodes, e.g. 3 nodes give 288. At the largest allowed
	/// count the product, 192153584101141162 × 96 = 18446744073709551552, still fits in a ulong;
	/// larger counts reach lqt first.
	/// </summary>
	internal static ulong GetNodeAllocationSize(ulong _Count)
	{
		if (_Count > 192153584101141162uL)
		{
			lqt();
		}

		return _Count * 96;
	}
	internal unsafe static std.NodeBlock* AllocateNodeBlock(std.NodeAllocator* allocator, ulong _Count)
	{
		if (_Count > 192153584101141162uL)
		{
			lqt();
		}
		ulong num = _Count * 96;
		void* result;
		if (num >= 4096uL)
		{
			result = lqg(num);
		}
		else if (num != 0)
		{
			result = @new(num);
		}
		else
		{
			result = null;

		}
		return (std.NodeBlock*)result;
	}

	internal unsafe static std.NodeBlock** IdentityNodeBlockPointer(std.NodeBlock** _Val)
	{
		return _Val;
	}
	internal unsafe static std.NodeBlock** ForwardNodeBlockPointer(std.NodeBlock** _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Copies the first 8-byte word of _Al into _Obj.
	/// </summary>
	internal unsafe static void CopyNodeBlockPointer(std.NodeBlock** _Obj, std.NodeBlock** _Al)
	{
		*(long*)_Obj = *(long*)_Al;
	}
	/// <summary>
	/// The node reference's own address is passed to mjq as an allocator, and the pointer mjq
	/// returns becomes its first word.
	/// </summary>
	internal unsafe static void SetNodeRef(std.NodeRef* nodeRef)
	{
		*(long*)nodeRef = (long)mjq((std.NodeAllocator*)nodeRef);
	}
	internal unsafe static std.NativeRecord16_22* IdentityNodeHeader(std.NativeRecord16_22* _Val)
	{
		return _Val;
	}
	internal unsafe static std.NativeRecord16_22* CastToNodeHeader(std.NodeRef* nodeRef)
	{
		return (std.NativeRecord16_22*)nodeRef;
	}
	internal unsafe static std.ConstNodeRef* IdentityConstNodeRef(std.ConstNodeRef* _Val)
	{
		return _Val;
	}
	/// <summary>
	/// Same exchange order as ExchangeFacetPointer, applied to node block pointers.
	/// </summary>
	internal unsafe static std.NodeBlock* ExchangeNodeBlockPointer(std.NodeBlock** _Val, std.NodeBlock** _New_val)
	{
		long num = (long)(*(std.NodeBlock***)_Val);
		*(std.NodeBlock***)_Val = *(std.NodeBlock***)_New_val;
		return (std.NodeBlock*)num;
	}
	/// <summary>
	/// Has no body.
	/// </summary>
	internal static unsafe void ReleaseNodeBlockPointers(std.NodeBlock** _Obj)
	{
	}
	/// <summary>
	/// Always releases 96 bytes, the size AllocateNodeBlock gives one node.
	/// </summary>
	internal unsafe static void DeallocateNode(std.NodeAllocator* _Al, std.NodeBlock* _Ptr)
	{
		delete(_Ptr, 96uL);
	}
	internal unsafe static std.NodeAllocator* CastToNodeAllocator(std.AllocatorRebind* rebind)
	{
		return (std.NodeAllocator*)rebind;
	}
	internal unsafe static std.NodeAllocator* CastNodeRefToAllocator(std.NodeRef* nodeRef)
	{
		return (std.NodeAllocator*)nodeRef;
	}
	/// <summary>
	/// Makes the same call as InitializeContainerNode, with the node reference's address as both
	/// arguments.
	/// </summary>
	internal unsafe static void InitializeNodeRef(std.NodeRef* nodeRef)
	{
		mkd((std.NativeRecord16_22*)nodeRef, (std.NodeAllocator*)nodeRef);
	}
	internal unsafe static std.CallbackFn* IdentityListNode(std.CallbackFn* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Has no body, like SpliceQueueRange.
	/// </summary>
	internal unsafe static void SpliceQueueHead(std.QueueHead* _Left, std.QueueHead* _Right)
	{
	}


	/// <summary>
	/// Self-assignment is skipped, so lky and lko run only when the two pointers differ, and always
	/// in that order.
	/// </summary>
	internal unsafe static std.CallbackFn* AssignListNode(std.CallbackFn* _This, std.CallbackFn* _Right)
	{
		if (_This != _Right)
		{
			lky(_This);
			lko(_This, _Right);
		}
		return _This;
	}

	internal unsafe static std.CallbackFn* IdentityListNodeValue(std.CallbackFn* _Val)
	{
		return _Val;
	}
	internal unsafe static void SpliceQueueRange(std.QueueHead* _Left, std.QueueHead* _Right)
	{
	}
	/// <summary>
	/// Each column and row keeps a default definition, so WPF shares the space equally among them;
	/// a count of zero or less leaves that collection empty.
	/// </summary>
	internal static Grid CreateGrid(int qRows, int qColumns)
	{
		Grid gGrid = new Grid();
		gGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
		gGrid.VerticalAlignment = VerticalAlignment.Top;

		for (int i2 = 0; i2 < qColumns; i2++)
		{
			ColumnDefinition cd = new ColumnDefinition();
			gGrid.ColumnDefinitions.Add(cd);
		}

		for (int i = 0; i < qRows; i++)
		{
			RowDefinition rd = new RowDefinition();
			gGrid.RowDefinitions.Add(rd);
		}

		return gGrid;
	}

	/// <summary>
	/// The attached row and column are set before the element joins Children; rows and columns come
	/// from CreateGrid's counts.
	/// </summary>
	internal static void AddToGreed(Grid grid, int nRow, int nColumn, UIElement elem)
	{
		Grid.SetRow(elem, nRow);
		Grid.SetColumn(elem, nColumn);
		grid.Children.Add(elem);
	}

	/// <summary>
	/// Builds the label through the two-argument overload and only adds a solid background of the
	/// given color.
	/// </summary>
	internal static TextBox CreateLabel(string text, int height, Color backgroundColor)
	{
		TextBox label = CreateLabel(text, height);
		label.Background = new SolidColorBrush(backgroundColor);

		return label;

	}

	/// <summary>
	/// A read-only TextBox serves as the label, and OnSelectionChanged is attached so any selection
	/// made in it is cleared.
	/// </summary>
	internal static TextBox CreateLabel(string text, int height)
	{
		TextBox label = new TextBox();
		label.Text = text;
		label.Height = height;
		label.IsReadOnly = true;
		FontFamily FF = new FontFamily() { LineSpacing = 1 };
		label.FontFamily = FF;
		label.SelectionChanged += OnSelectionChanged;
		return label;
	}

	/// <summary>
	/// Editable counterpart of CreateLabel: same height and font setup, but without the read-only
	/// flag or the selection handler.
	/// </summary>
	internal static TextBox CreateTextBox(string text, int height)
	{
		TextBox tb = new TextBox();
		tb.Text = text;
		tb.Height = height;

		FontFamily FF = new FontFamily() { LineSpacing = 1 };
		tb.FontFamily = FF;
		return tb;
	}

	/// <summary>
	/// Builds the same control as CreateTextBox.
	/// </summary>
	internal static TextBox CreateTextBoxToWPF(string text, int height)
	{
		TextBox tb = new TextBox();
		tb.Text = text;
		tb.Height = height;

		FontFamily FF = new FontFamily() { LineSpacing = 1 };
		tb.FontFamily = FF;
		return tb;
	}




	/// <summary>
	/// Unlike the other builders, it leaves the font family as TextBoxToWPF sets it and fixes only
	/// mask, text and height.
	/// </summary>
	internal static TextBoxToWPF CreateTimeTextBox(string text, int height)
	{
		TextBoxToWPF tb = new TextBoxToWPF();
		tb.Mask = "00:00:00";
		tb.Text = text;
		tb.Height = height;
		return tb;
	}

	/// <summary>
	/// Items keep the list order, and SelectedIndex 0 preselects the first one.
	/// </summary>
	internal static ComboBox CreateCombo(List<string> values, int height)
	{
		ComboBox combo = new ComboBox();

		foreach (string value in values)
		{
			combo.Items.Add(value);
		}

		combo.SelectedIndex = 0;
		combo.Height = height;
		FontFamily FF = new FontFamily() { LineSpacing = 1 };
		combo.FontFamily = FF;
		return combo;
	}



	/// <summary>
	/// Today is preselected, the calendar shows only 1 January to 31 December of the current year,
	/// and weeks start on Monday.
	/// </summary>
	internal static DatePicker CreateDateTextBox(int height)
	{

		int year = (System.DateTime.Now).Year;
		DatePicker datePicker = new DatePicker();
		datePicker.SelectedDate = DateTime.Now;

		DateTime dtFrom = new DateTime(year, 1, 1);
		datePicker.DisplayDateStart = dtFrom;

		DateTime dtTo = new DateTime(year, 12, 31);
		datePicker.DisplayDateEnd = dtTo;

		datePicker.SelectedDateFormat = DatePickerFormat.Short;
		datePicker.FirstDayOfWeek = DayOfWeek.Monday;


		return datePicker;

	}


	/// <summary>
	/// Each overload swaps in a new FontFamily whose LineSpacing is 1, as the builders above do.
	/// </summary>
	internal static void SetlineSpacing(TextBox tb)
	{
		FontFamily FF = new FontFamily() { LineSpacing = 1 };
		tb.FontFamily = FF;
	}

	internal static void SetlineSpacing(ComboBox tb)
	{
		FontFamily FF = new FontFamily() { LineSpacing = 1 };
		tb.FontFamily = FF;
	}

	internal static void SetlineSpacing(Label tb)
	{
		FontFamily FF = new FontFamily() { LineSpacing = 1 };
		tb.FontFamily = FF;
	}


	/// <summary>
	/// The cast comes before the null check, and a null sender casts to null and is skipped. For a
	/// real sender the event is marked handled and any selection is collapsed to length zero, so
	/// read-only labels show no highlighted text.
	/// </summary>
	internal static void OnSelectionChanged(object sender, RoutedEventArgs e)
	{
		TextBox tb = (TextBox)sender;
		if (!Equals(sender, null))
		{
			e.Handled = true;
			if (tb.SelectionLength != 0)
			{
				tb.SelectionLength = 0;
			}
		}
	}


	internal static ToolTip createToolTip(string hint)
	{
		ToolTip tip = new ToolTip();
		tip.Content = hint;
		return tip;
	}

	/// <summary>
	/// Runs on IsEnabledChanged and passes the button's new IsEnabled value on to SetEnabled.
	/// </summary>
	internal static void OnImageButtonImageChange(object sender, DependencyPropertyChangedEventArgs e)
	{
		ImageButton im = (ImageButton)sender;
		im.SetEnabled(((ImageButton)sender).IsEnabled);
	}

	/// <summary>
	/// The size is fixed at 30 by 30. SetEnabled(true) runs once at creation, and the handler
	/// forwards every later change of the enabled state.
	/// </summary>
	internal static ImageButton CreateImageButton(Dictionary<bool, BitmapImage> img, string descr)
	{
		ImageButton im = new ImageButton(img);
		im.SetEnabled(true);
		ToolTip tt = new ToolTip();
		tt.Content = descr;
		im.ToolTip = tt;
		im.Width = 30;
		im.Height = 30;
		im.IsEnabledChanged += OnImageButtonImageChange;
		return im;
	}

	/// <summary>
	/// The control is fixed at 180 wide and 80 high, whatever size the image has; Stretch keeps its
	/// default.
	/// </summary>
	internal static System.Windows.Controls.Image OpenIMG(Uri uri)
	{
		System.Windows.Controls.Image image = new System.Windows.Controls.Image();
		BitmapImage bitmapImage = new BitmapImage();
		bitmapImage.BeginInit();
		bitmapImage.UriSource = uri;
		bitmapImage.EndInit();
		image.Source = bitmapImage;
		image.Height = 80;
		image.Width = 180;
		return image;
	}


	/// <summary>
	/// The chained assignment sets all four sides to zero, so the border takes no space; the Label
	/// overload below does the same.
	/// </summary>
	internal static void ThinkessTextBox(ref TextBox tb)
	{
		Thickness tnessT = default(Thickness);
		tnessT.Bottom = (tnessT.Left = (tnessT.Right = (tnessT.Top = 0)));
		tb.BorderThickness = tnessT;
	}
	internal static void ThinkessTextBox(ref Label tb)
	{
		Thickness tnessT = default(Thickness);
		tnessT.Bottom = (tnessT.Left = (tnessT.Right = (tnessT.Top = 0)));
		tb.BorderThickness = tnessT;
	}
	/// <summary>
	/// Placement form: returns _Where unchanged and allocates nothing; size and tag are ignored.
	/// </summary>
	internal static unsafe void* PlacementAllocateTagged(ulong size, void* _Where, ba.__clr_placement_new_t tag)
	{
		return _Where;
	}
	/// <summary>
	/// The matching placement delete has no body, so nothing is freed.
	/// </summary>
	internal static unsafe void delete(void* _Ptr, void* _Where, ba.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void DestroyExceptionPointer(std.exception_ptr* exception)
	{
		__ExceptionPtrDestroy(exception);
	}
	/// <summary>
	/// Copies through __ExceptionPtrCopy into _This and returns _This so assignments can chain.
	/// </summary>
	[SpecialName]
	internal unsafe static std.exception_ptr* AssignExceptionPointer(std.exception_ptr* _This, std.exception_ptr* _Rhs)
	{
		__ExceptionPtrCopy(_This, _Rhs);
		return _This;
	}
	/// <summary>
	/// Both paths are reinterpreted as CallbackFn records and handed to ljh, then _This is
	/// returned.
	/// </summary>
	[SpecialName]
	internal unsafe static std.filesystem.FilePath* AssignFilePath(std.filesystem.FilePath* _This, std.filesystem.FilePath* _Right)
	{
		ljh((std.CallbackFn*)_This, (std.CallbackFn*)_Right);
		return _This;
	}
	/// <summary>
	/// Copies only the first 8-byte word of the iterator; the const version below does the same.
	/// </summary>
	[SpecialName]
	internal unsafe static Jzon.Node.iterator* AssignNodeIterator(Jzon.Node.iterator* _This, Jzon.Node.iterator* it)
	{
		*(long*)_This = *(long*)it;
		return _This;
	}
	[SpecialName]
	internal unsafe static Jzon.Node.const_iterator* AssignNodeConstIterator(Jzon.Node.const_iterator* _This, Jzon.Node.const_iterator* it)
	{
		*(long*)_This = *(long*)it;
		return _This;
	}
	/// <summary>
	/// Same pattern as AssignFilePath, for schedule items.
	/// </summary>
	internal unsafe static Alviria.BimML.Scheldues.Support.ScheduleItem* AssignScheduleCursor(Alviria.BimML.Scheldues.Support.ScheduleItem* _This, Alviria.BimML.Scheldues.Support.ScheduleItem* _Right)
	{
		ljh((std.CallbackFn*)_This, (std.CallbackFn*)_Right);
		return _This;
	}

	/// <summary>
	/// As in InitializeContainerNode, one address serves as both header and allocator, here passed
	/// to mtu.
	/// </summary>
	internal unsafe static void InitializeVectorBase(std.VectorBase* vector)
	{
		mtu((std.NativeRecord16_17*)vector, (std.VectorNodeAllocator*)vector);
	}
	/// <summary>
	/// Same single-address pattern, passed to mtw for the deque.
	/// </summary>
	internal unsafe static void InitializeDequeBase(std.DequeBase* deque)
	{
		mtw((std.NativeRecord16_21*)deque, (std.DequeNodeAllocator*)deque);
	}
	internal unsafe static void ReleaseSizeHolder(std.SizeHolder* holder)
	{
		msa(holder);
	}
	internal unsafe static void ReleaseVectorTraits(std.VectorTraits* traits)
	{
		msc(traits);
	}
	/// <summary>
	/// Returns the stored pointer and zeroes the handle, so the handle no longer refers to the
	/// buffer.
	/// </summary>
	internal unsafe static sbyte* ReleaseManagedHandle(msclr.interop.details.ManagedHandle* handle)
	{
		long num = *(long*)handle;
		*(long*)handle = 0;
		return (sbyte*)num;
	}
	/// <summary>
	/// Reads the stored pointer without clearing it.
	/// </summary>
	internal unsafe static sbyte* GetManagedHandle(msclr.interop.details.ManagedHandle* handle)
	{
		return (sbyte*)(*(long*)handle);
	}
	/// <summary>
	/// Passes the stored pointer to FreeBuffer but leaves it in the handle, so GetManagedHandle
	/// still returns it afterwards.
	/// </summary>
	internal unsafe static void FreeManagedHandle(msclr.interop.details.ManagedHandle* handle)
	{
		FreeBuffer(*(void**)handle);
	}
	/// <summary>
	/// Stores the address AllocateBuffer returns for _size bytes in the handle's first word,
	/// overwriting any earlier one.
	/// </summary>
	internal unsafe static msclr.interop.details.ManagedHandle* AllocateManagedHandle(msclr.interop.details.ManagedHandle* handle, ulong _size)
	{
		*(long*)handle = (long)AllocateBuffer(_size);
		return handle;
	}
	/// <summary>
	/// This cast and the ones that follow only reinterpret the same address as another record type;
	/// no memory is read.
	/// </summary>
	internal unsafe static std.NativeRecord16_17* CastToVectorNodeHeader(std.VectorBase* vector)
	{
		return (std.NativeRecord16_17*)vector;
	}
	internal unsafe static std.VectorNodeAllocator* CastToVectorNodeAllocator(std.VectorBase* vector)
	{
		return (std.VectorNodeAllocator*)vector;
	}
	internal unsafe static std.VectorNodeAllocator* CastDequeToVectorAllocator(std.VectorBase* vector)
	{
		return (std.VectorNodeAllocator*)vector;
	}
	internal unsafe static std.VectorNodeAllocator* IdentityVectorAllocator(std.VectorNodeAllocator* allocator, std.VectorNodeAllocator* _Al)
	{
		return allocator;
	}
	internal unsafe static std.NativeRecord16_21* CastToDequeNodeHeader(std.DequeBase* deque)
	{
		return (std.NativeRecord16_21*)deque;
	}
	internal unsafe static std.DequeNodeAllocator* CastToDequeNodeAllocator(std.DequeBase* deque)
	{
		return (std.DequeNodeAllocator*)deque;
	}
	internal unsafe static std.DequeNodeAllocator* CastDequeToNodeAllocator(std.DequeBase* deque)
	{
		return (std.DequeNodeAllocator*)deque;
	}
	internal unsafe static std.DequeNodeAllocator* IdentityDequeAllocator(std.DequeNodeAllocator* allocator, std.DequeNodeAllocator* _Al)
	{
		return allocator;
	}
	internal unsafe static std.VectorValueAllocator* CastToVectorValueAllocator(std.VectorTraits* traits)
	{
		return (std.VectorValueAllocator*)traits;
	}
	internal unsafe static std.VectorValueAllocator* CastVectorTraitsToValueAllocator(std.VectorTraits* traits)
	{
		return (std.VectorValueAllocator*)traits;
	}
	internal unsafe static std.VectorValueAllocator* IdentityVectorValueAllocator(std.VectorValueAllocator* allocator, std.VectorValueAllocator* _Al)
	{
		return allocator;
	}
	internal static unsafe std.PenBase* CastToPenBase(std.PenStorage* _This)
	{
		return (std.PenBase*)_This;
	}
	internal unsafe static std.BrushBase* CastToBrushBase(std.BrushStorage* _This)
	{
		return (std.BrushBase*)_This;
	}
	/// <summary>
	/// This Assign method and the similar ones below only return _This; _Right is never read.
	/// </summary>
	[SpecialName]
	internal unsafe static std.VectorNodeAllocator* AssignVectorAllocator(std.VectorNodeAllocator* _This, std.VectorNodeAllocator* _Right)
	{
		return _This;
	}
	[SpecialName]
	internal unsafe static std.DequeNodeAllocator* AssignDequeAllocator(std.DequeNodeAllocator* _This, std.DequeNodeAllocator* _Right)
	{
		return _This;
	}
	[SpecialName]
	internal unsafe static std.VectorValueAllocator* AssignVectorValueAllocator(std.VectorValueAllocator* _This, std.VectorValueAllocator* _Right)
	{
		return _This;
	}
	[SpecialName]
	internal unsafe static std.QueueHead* AssignQueueHead(std.QueueHead* _This, std.QueueHead* _Right)
	{
		return _This;
	}
	[SpecialName]
	internal unsafe static std.ReadyState* AssignReadyState(std.ReadyState* _This, std.ReadyState* _Right)
	{
		return _This;
	}
	internal static unsafe std.VectorNodeAllocator* CastVectorRebindToAllocator(std.VectorRebindSource* _This)
	{
		return (std.VectorNodeAllocator*)_This;
	}
	internal unsafe static std.VectorNodeAllocator* CastVectorRebindSource(std.VectorRebindSource* rebind)
	{
		return (std.VectorNodeAllocator*)rebind;
	}
	internal unsafe static std.DequeNodeAllocator* CastDequeRebindToAllocator(std.DequeRebindSource* rebind)
	{
		return (std.DequeNodeAllocator*)rebind;
	}
	internal unsafe static std.DequeNodeAllocator* CastDequeRebindSource(std.DequeRebindSource* rebind)
	{
		return (std.DequeNodeAllocator*)rebind;
	}
	internal unsafe static std.PathCommandAllocator* CastSizeHolderToPathAllocator(std.SizeHolder* holder)
	{
		return (std.PathCommandAllocator*)holder;
	}
	internal unsafe static std.VectorValueAllocator* CastValueRebindToAllocator(std.VectorValueRebind* rebind)
	{
		return (std.VectorValueAllocator*)rebind;
	}
	internal unsafe static std.VectorValueAllocator* CastValueRebindSource(std.VectorValueRebind* rebind)
	{
		return (std.VectorValueAllocator*)rebind;
	}
	internal static unsafe void SwapGoTargets(std.SwapTarget* target, std.SwapTarget* _Right)
	{
	}
	internal unsafe static std.PathCommandAllocator* CastPathRebindToAllocator(std.PathCommandRebind* rebind)
	{
		return (std.PathCommandAllocator*)rebind;
	}
	/// <summary>
	/// Reads the right pointer, clears it, then stores it. In this order a self-move, where holder
	/// equals _Right, still ends with the brush in place.
	/// </summary>
	internal static unsafe std.BrushHolder* MoveAssignBrush(std.BrushHolder* holder, std.BrushHolder* _Right)
	{
		long brush = *(long*)_Right;
		*(long*)_Right = 0;
		*(long*)holder = brush;
		return holder;
	}
	/// <summary>
	/// Same order as MoveAssignBrush, for pens.
	/// </summary>
	internal static unsafe std.PenHolder* MoveAssignPen(std.PenHolder* holder, std.PenHolder* _Right)
	{
		long pen = *(long*)_Right;
		*(long*)_Right = 0;
		*(long*)holder = pen;
		return holder;
	}
	/// <summary>
	/// Returns its argument unchanged, like every Identity method in this part.
	/// </summary>
	internal unsafe static std.ForwardStateA* IdentityForwardStateA(std.ForwardStateA* _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.ForwardStateB* IdentityForwardStateB(std.ForwardStateB* _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.ForwardStateC* IdentityForwardStateC(std.ForwardStateC* _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.ForwardStateD* IdentityForwardStateD(std.ForwardStateD* _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.NodeState* IdentityNodeState(std.NodeState* _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.OutputTag* IdentityOutputTag(std.OutputTag* _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.QueueIterator* IdentityQueueIterator(std.QueueIterator* _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.VectorValueAllocator* IdentityVectorValueAllocator(std.VectorValueAllocator* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Same exchange order as ExchangeFacetPointer: the old point pointer is returned after the new
	/// one is written.
	/// </summary>
	internal unsafe static Alviria.BimML.Geometry.PointUV* ExchangeVectorPointer(Alviria.BimML.Geometry.PointUV** _Val, void** _New_val)
	{
		long num = (long)(*(Alviria.BimML.Geometry.PointUV***)_Val);
		*(Alviria.BimML.Geometry.PointUV***)_Val = *(Alviria.BimML.Geometry.PointUV***)_New_val;
		return (Alviria.BimML.Geometry.PointUV*)num;
	}
	internal unsafe static std.ValueHolder* IdentityValueHolder(std.ValueHolder* _Val)
	{
		return _Val;
	}
	internal unsafe static std.ValueHolder* IdentityValueHolderAlt(std.ValueHolder* _Val)
	{
		return _Val;
	}
	internal unsafe static std.ReadyState* IdentityReadyStateArg(std.ReadyState* _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.NativeRecord16_17* IdentityVectorNodeHeader(std.NativeRecord16_17* _Val)
	{
		return _Val;
	}
	internal unsafe static std.NativeRecord16_21* IdentityDequeNodeHeader(std.NativeRecord16_21* _Val)
	{
		return _Val;
	}
	/// <summary>
	/// Returns _This only; _Right is not read.
	/// </summary>
	[SpecialName]
	internal unsafe static std.PreparedState* AssignNodeState(std.PreparedState* _This, std.PreparedState* _Right)
	{
		return _This;
	}
	[SpecialName]
	internal unsafe static std.SwapStateA* AssignSwapStateA(std.SwapStateA* _This, std.SwapStateA* _Right)
	{
		return _This;
	}
	[SpecialName]
	internal unsafe static std.SwapStateB* AssignSwapStateB(std.SwapStateB* _This, std.SwapStateB* _Right)
	{
		return _This;
	}
	[SpecialName]
	internal unsafe static std.TraitsHolder* AssignTraitsHolder(std.TraitsHolder* _This, std.TraitsHolder* _Right)
	{
		return _This;
	}
	[SpecialName]
	internal unsafe static std.MoveStateA* AssignMoveStateA(std.MoveStateA* _This, std.MoveStateA* _Right)
	{
		return _This;
	}
	[SpecialName]
	internal unsafe static std.MoveStateB* AssignMoveStateB(std.MoveStateB* _This, std.MoveStateB* _Right)
	{
		return _This;
	}
	/// <summary>
	/// The first word is treated as a handle, and msc is called only when it is nonzero, so an
	/// empty block is skipped.
	/// </summary>
	internal unsafe static void ReleaseHandleBlock(std.HandleBlock* block)
	{
		ulong num = (ulong)(*(long*)block);
		if (num != 0)
		{
			msc(num);
		}
	}
	/// <summary>
	/// Returns element as given; vector is not read, and the deque version below does the same.
	/// </summary>
	internal unsafe static std.ElementPointer* ElementPointerFromVector(std.VectorBase* vector, std.ElementPointer* element)
	{
		return element;
	}
	internal unsafe static std.ElementPointer* ElementPointerFromDeque(std.DequeBase* deque, std.ElementPointer* element)
	{
		return element;
	}
	/// <summary>
	/// Capacities above 768614336404564650 reach mvp, and mvq is then called with the requested
	/// capacity.
	/// </summary>
	internal unsafe static void ReserveVectorCapacity(std.VectorTraits* _This, ulong _Newcapacity)
	{
		if (_Newcapacity > 768614336404564650uL)
		{
			mvp();
		}
		mvq(_This, _Newcapacity);
	}
	/// <summary>
	/// Returns the pen pointer and zeroes the holder; ReleaseBrushPointer below does the same for
	/// brushes.
	/// </summary>
	internal static unsafe Alviria.BimML.Graphics.Pen* ReleasePenPointer(std.PenHolder* _This)
	{
		long num = *(long*)_This;
		*(long*)_This = 0;
		return (Alviria.BimML.Graphics.Pen*)num;
	}
	internal static unsafe std.PenBase* CastPenHolderToPenBase(std.PenHolder* _This)
	{
		return (std.PenBase*)_This;
	}
	internal static unsafe Alviria.BimML.Graphics.Brush* ReleaseBrushPointer(std.BrushHolder* _This)
	{
		long num = *(long*)_This;
		*(long*)_This = 0;
		return (Alviria.BimML.Graphics.Brush*)num;
	}
	internal static unsafe std.BrushBase* CastBrushHolderToBrushBase(std.BrushHolder* _This)
	{
		return (std.BrushBase*)_This;
	}
	internal unsafe static std.ElementPointer* CastVectorToElementPointer(std.VectorBase* vector)
	{
		return (std.ElementPointer*)vector;
	}
	internal unsafe static std.ElementPointer* CastDequeToElementPointer(std.DequeBase* deque)
	{
		return (std.ElementPointer*)deque;
	}
	/// <summary>
	/// Returns the same limit that AllocatePathPointBlock checks.
	/// </summary>
	internal unsafe static ulong GetVectorMaxSize(std.VectorTraits* traits)
	{
		return 768614336404564650uL;
	}
	internal unsafe static std.ElementPointer* CastElementViewToPointer(std.ElementView* view)
	{
		return (std.ElementPointer*)view;
	}
	internal unsafe static std.ElementPointer* CastElementAccessorToPointer(std.ElementAccessor* accessor)
	{
		return (std.ElementPointer*)accessor;
	}
	internal unsafe static ulong GetVectorValueMaxSize(std.VectorValueAllocator* allocator)
	{
		return 768614336404564650uL;
	}
	internal unsafe static Alviria.BimML.Geometry.PointUV* AllocatePathPointBlock(std.VectorValueAllocator* allocator, ulong _Count)
	{
		if (_Count > 768614336404564650uL)
		{
			lqt();
		}
		ulong num = _Count * 24;
		void* result;
		if (num >= 4096uL)
		{
			result = lqg(num);
		}
		else if (num != 0)
		{
			result = @new(num);
		}
		else
		{
			result = null;

		}
		return (Alviria.BimML.Geometry.PointUV*)result;
	}
	internal unsafe static int* IdentityIntPointer(int* _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.BrushBase* IdentityBrushBase(std.BrushBase* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Tag and brushBase are ignored; the brush pointer read from _Val1 becomes the first word of
	/// storage.
	/// </summary>
	internal unsafe static std.BrushStorage* ConstructBrushStorage(std.BrushStorage* storage, std._One_then_variadic_args_t tag, std.BrushBase* brushBase, Alviria.BimML.Graphics.Brush** _Val1)
	{
		*(long*)storage = (long)(*(Alviria.BimML.Graphics.Brush***)_Val1);
		return storage;
	}
	internal unsafe static Alviria.BimML.Graphics.Brush** IdentityBrushPointer(Alviria.BimML.Graphics.Brush** _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.PenBase* IdentityPenBase(std.PenBase* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Same as ConstructBrushStorage, for pens.
	/// </summary>
	internal unsafe static std.PenStorage* ConstructPenStorage(std.PenStorage* storage, std._One_then_variadic_args_t tag, std.PenBase* penBase, Alviria.BimML.Graphics.Pen** _Val1)
	{
		*(long*)storage = (long)(*(Alviria.BimML.Graphics.Pen***)_Val1);
		return storage;
	}
	internal unsafe static Alviria.BimML.Graphics.Pen** IdentityPenPointer(Alviria.BimML.Graphics.Pen** _Arg)
	{
		return _Arg;
	}
	internal unsafe static int** IdentityIntPointerPointer(int** _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Dereferences once and returns the int pointer that the iterator holds.
	/// </summary>
	internal unsafe static int* DereferenceIntIterator(int** _It)
	{
		return *_It;
	}
	internal unsafe static std.VectorNodeAllocator* IdentityVectorAllocatorArg(std.VectorNodeAllocator* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Frees a 40-byte block, the per-element size AllocateVectorNodeBlock uses.
	/// </summary>
	internal unsafe static void DeallocateVectorNodes(std.VectorNodeAllocator* _Al, std.VectorNodeBlock* _Ptr)
	{
		delete(_Ptr, 40uL);
	}
	internal unsafe static std.DequeNodeAllocator* IdentityDequeAllocatorArg(std.DequeNodeAllocator* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Frees a 64-byte block, the per-element size AllocateDequeNodeBlock uses.
	/// </summary>
	internal unsafe static void DeallocateDequeNodes(std.DequeNodeAllocator* _Al, std.DequeNodeBlock* _Ptr)
	{
		delete(_Ptr, 64uL);
	}
	internal unsafe static Alviria.BimML.Geometry.PointUV** IdentityPointUVPointer(Alviria.BimML.Geometry.PointUV** _Arg)
	{
		return _Arg;
	}
	internal unsafe static Alviria.BimML.Geometry.PointUV* DereferencePointUVIterator(Alviria.BimML.Geometry.PointUV** _It)
	{
		return *_It;
	}
	internal unsafe static std.VectorValueAllocator* IdentityValueAllocator(std.VectorValueAllocator* _Arg)
	{
		return _Arg;
	}
	internal unsafe static Alviria.BimML.Geometry.PointUV** IdentityPointUVPointerAlt(Alviria.BimML.Geometry.PointUV** _Arg)
	{
		return _Arg;
	}
	internal unsafe static Alviria.BimML.Geometry.PointUV** IdentityPointUVPointerAlt2(Alviria.BimML.Geometry.PointUV** _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.ElementPointer* IdentityElementPointer(std.ElementPointer* _Arg)
	{
		return _Arg;
	}
	internal unsafe static Alviria.BimML.Objects.Geometry.PathCommand2D* IdentityPathCommand(Alviria.BimML.Objects.Geometry.PathCommand2D* _Ptr)
	{
		return _Ptr;
	}
	internal unsafe static Alviria.BimML.Geometry.PointUV* IdentityPointUV(Alviria.BimML.Geometry.PointUV* _Ptr)
	{
		return _Ptr;
	}
	internal unsafe static sbyte** IdentitySbytePointerPointer(sbyte** _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Returns the byte size of _Count 64-byte elements, e.g. 4 gives 256, after the same limit
	/// check that AllocateDequeNodeBlock makes.
	/// </summary>
	internal static ulong GetDequeMaxSize(ulong _Count)
	{
		if (_Count > 288230376151711743uL)
		{
			lqt();
		}
		return _Count * 64;
	}
	/// <summary>
	/// Same exchange order as ExchangeFacetPointer; ExchangeBrushPointer below follows it as well.
	/// </summary>
	internal static unsafe Alviria.BimML.Graphics.Pen* ExchangePenPointer(Alviria.BimML.Graphics.Pen** _Val, void** _New_val)
	{
		long num = (long)(*(Alviria.BimML.Graphics.Pen***)_Val);
		*(Alviria.BimML.Graphics.Pen***)_Val = *(Alviria.BimML.Graphics.Pen***)_New_val;
		return (Alviria.BimML.Graphics.Pen*)num;
	}
	internal static unsafe Alviria.BimML.Graphics.Brush* ExchangeBrushPointer(Alviria.BimML.Graphics.Brush** _Val, void** _New_val)
	{
		long num = (long)(*(Alviria.BimML.Graphics.Brush***)_Val);
		*(Alviria.BimML.Graphics.Brush***)_Val = *(Alviria.BimML.Graphics.Brush***)_New_val;
		return (Alviria.BimML.Graphics.Brush*)num;
	}
	/// <summary>
	/// Returns _This only; _Right is not read.
	/// </summary>
	[SpecialName]
	internal unsafe static std.SwapHandleA* AssignSwapHandleA(std.SwapHandleA* _This, std.SwapHandleA* _Right)
	{
		return _This;
	}
	[SpecialName]
	internal unsafe static std.SwapHandleB* AssignSwapHandleB(std.SwapHandleB* _This, std.SwapHandleB* _Right)
	{
		return _This;
	}
	[SpecialName]
	internal unsafe static std.SwapHandleC* AssignSwapHandleC(std.SwapHandleC* _This, std.SwapHandleC* _Right)
	{
		return _This;
	}
	internal static unsafe std.NativeRecord16_17* CastDequeToVectorNodeHeader(std.VectorBase* vector)
	{
		return (std.NativeRecord16_17*)vector;
	}
	internal unsafe static std.VectorNodeBlock* AllocateVectorNodeBlock(std.VectorNodeAllocator* allocator, ulong _Count)
	{
		if (_Count > 461168601842738790uL)
		{
			lqt();
		}
		ulong num = _Count * 40;
		void* result;
		if (num >= 4096uL)
		{
			result = lqg(num);
		}
		else if (num != 0)
		{
			result = @new(num);
		}
		else
		{
			result = null;

		}
		return (std.VectorNodeBlock*)result;
	}
	internal static unsafe std.NativeRecord16_21* CastDequeToDequeNodeHeader(std.DequeBase* deque)
	{
		return (std.NativeRecord16_21*)deque;
	}
	internal unsafe static std.DequeNodeBlock* AllocateDequeNodeBlock(std.DequeNodeAllocator* allocator, ulong _Count)
	{
		if (_Count > 288230376151711743uL)
		{
			lqt();
		}
		ulong num = _Count * 64;
		void* result;
		if (num >= 4096uL)
		{
			result = lqg(num);
		}
		else if (num != 0)
		{
			result = @new(num);
		}
		else
		{
			result = null;

		}
		return (std.DequeNodeBlock*)result;
	}
	/// <summary>
	/// Returns the same limit that AllocatePathCommandBlock and AllocateVectorNodeBlock check.
	/// </summary>
	internal static unsafe ulong GetPathMaxSize(std.SizeHolder* holder)
	{
		return 461168601842738790uL;
	}
	internal unsafe static Alviria.BimML.Objects.Geometry.PathCommand2D* AllocatePathCommandBlock(std.PathCommandAllocator* allocator, ulong _Count)
	{
		if (_Count > 461168601842738790uL)
		{
			lqt();
		}
		ulong num = _Count * 40;
		void* result;
		if (num >= 4096uL)
		{
			result = lqg(num);
		}
		else if (num != 0)
		{
			result = @new(num);
		}
		else
		{
			result = null;

		}
		return (Alviria.BimML.Objects.Geometry.PathCommand2D*)result;
	}
	internal unsafe static std.PathCommandAllocator* CastPathAllocator(std.SizeHolder* holder)
	{
		return (std.PathCommandAllocator*)holder;
	}
	/// <summary>
	/// Same constant as GetPathMaxSize.
	/// </summary>
	internal unsafe static ulong GetPathCommandMaxSize(std.PathCommandAllocator* allocator)
	{
		return 461168601842738790uL;
	}
}
