/*
 * Finds a file path not yet in use by appending a counter in parentheses to the original base
 * name.
 */
namespace Alviria.Utils
{
    class StringUtils
    {
        public static string GetUniqueFilename(string inputFilename)
        {
            string uniqueFilename = inputFilename;

            // A free path is returned unchanged. Otherwise "dir\a.txt" becomes "dir\a(1).txt",
            // then "dir\a(2).txt" and so on. Each candidate is built from the original name, so
            // suffixes never stack.
            if (System.IO.File.Exists(inputFilename))
            {
                int uniqueIndex = 1;
                do
                {
                    // Build upon the original name using the uniqueIndex.
                    string now_file_name = System.IO.Path.GetFileNameWithoutExtension(inputFilename);
                    string new_name = $"{now_file_name}({uniqueIndex}){System.IO.Path.GetExtension(inputFilename)}";
                    
                    uniqueFilename = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(inputFilename), new_name);
                    uniqueIndex++;
                } while (System.IO.File.Exists(uniqueFilename));
            }

            return uniqueFilename;
        }
    }

    class ArrayUtils
    {
    }
}
