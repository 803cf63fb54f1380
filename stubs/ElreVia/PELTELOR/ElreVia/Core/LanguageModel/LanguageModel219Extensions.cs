// Stand-in of the host (IDE core) type LanguageModel219Extensions: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Members of language model types that 219 calls, on the faces the stand-in has.</summary>
    public static class LanguageModel219Extensions
    {
        extension(IType type)
        {
            /// <summary>The element type of an array type; any other type is its own base.</summary>
            public IType BaseType
            {
                get
                {
                    IArrayType array = type as IArrayType;
                    return array != null ? array.Base : type;
                }
            }
        }

        extension(ISequenceStatement3 sequence)
        {
            /// <summary>Inserts the statement at that position of the sequence.</summary>
            public void InsertStatement(int nIndex, IStatement statement)
            {
                ISequenceStatement2 insertable = sequence as ISequenceStatement2;
                if (insertable != null)
                    insertable.InsertStatement(nIndex, statement);
                else
                    sequence.StatementList.Insert(nIndex, statement);
            }
        }
    }
}
