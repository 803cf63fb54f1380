/*
 * Turns a flat array of batch arguments into add-info objects. ParseBatchArgumentsList reads the
 * type token at the head of each chunk and asks GetNumberOfBatchArguments how many entries that
 * type uses. It then passes the chunk, type token included, to ParseBatchArguments, which builds
 * the matching subclass. Subclasses produce the reverse form through CreateBatchArguments and set
 * Namespace through the protected constructor.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LibManObject;
using System.Linq;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
    public abstract class AbstractAddInfo
    {
        public abstract string[] CreateBatchArguments();
        public string Namespace { get; protected set; }

        protected AbstractAddInfo(string ns)
        {
            Namespace = ns;
        }
        
        /// <summary>
        /// Every chunk gets the same batchCommand array, unchanged. The result is null for an empty
        /// array or an unknown first token, and a list otherwise.
        /// </summary>
        public static IEnumerable<AbstractAddInfo> ParseBatchArgumentsList(string[] batchCommand, string[] batchArguments)
        {
            if (null == batchArguments) {
                throw new ArgumentNullException ("batchArguments");
            }

            if (0 == batchArguments.Length) {
                return null;
            }
            // An unknown first token yields null, whereas an unknown token later in the array
            // throws ArgumentException.
            if (1 <= batchArguments.Length)
            {
                int nNumArgs = GetNumberOfBatchArguments(batchArguments[0]);
                if (0 == nNumArgs)
                {
                    return null;
                }
            }
            

            
            
            List<AbstractAddInfo> result = new List<AbstractAddInfo> ();
            List<string> list = new List<string> (batchArguments);
            try {
                while (0 < list.Count)
                {
                   
                    // The head of the remaining list decides the chunk length, so tokens and their
                    // arguments must strictly alternate.
                    int num = GetNumberOfBatchArguments(list[0]);
                    if (0 >= num)
                    {
                        throw new ArgumentException ("batchArguments");
                    }
                    // Suppose a token's count is 4 but only 3 entries remain: GetRange throws
                    // ArgumentOutOfRangeException, which the catch below turns into
                    // ArgumentException.
                    string[] args = list.GetRange(0,num).ToArray();
                    AbstractAddInfo info = ParseBatchArguments(batchCommand, args);
                    result.Add(info);
                    list.RemoveRange(0,num);
                }
            } catch (ArgumentOutOfRangeException) {
                throw new ArgumentException ("batchArguments");
            }

            return result;
        }

        private static int GetNumberOfBatchArguments(string batchCommand)
        {
           
            // Unknown names map to 0, which callers treat as invalid input.
            switch (batchCommand)
            {
                case "AddPlaceholderInfo":
                    {
                        return AddPlaceholderInfo.NUM_BATCH_ARGUMENTS;
                    }
                case "AddLibraryInfo":
                    {
                        return AddLibraryInfo.NUM_BATCH_ARGUMENTS;
                    }
                default:
                    {
                        return 0;
                    }
            }
        }


        public static AbstractAddInfo ParseBatchArguments(string[] batchCommand, string[] batchArguments)
        {
            if (null == batchArguments) {
                throw new ArgumentNullException ("batchArguments");
            }

            if (0 == batchArguments.Length) {
                return null;
            }
            
            // The first element is the type token, so each subclass constructor receives its own
            // name as batchArguments[0].
            switch (batchArguments [0]) {
                case "AddPlaceholderInfo":
                    return new AddPlaceholderInfo (batchCommand, batchArguments);

                case "AddLibraryInfo":
                    return new AddLibraryInfo (batchCommand, batchArguments);

                default:
                    return null;
            }
        }
        
    }
}
