namespace msclr.interop
{
	internal partial class marshal_context
	{
		// A native UTF-16 copy of the string, freed when the context is disposed.
		public unsafe char* marshal_as(string from)
		{
			char* to;
			_clean_up_list.AddLast(new UnicodeStringHolder(&to, from));
			return to;
		}
	}
}
