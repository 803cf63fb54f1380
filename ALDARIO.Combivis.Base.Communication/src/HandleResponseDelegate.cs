// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 091: a handler of a response (invoked on the window's thread).
namespace ALDARIO.Combivis.Base.Communication
{
    public delegate void HandleResponseDelegate(IKEBCommResponse response);
}
