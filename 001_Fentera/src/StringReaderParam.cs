/// <summary>
/// Bundles a string-library reader, the library to resolve it against and extra format arguments,
/// all set at construction and exposed only through read-only properties.
/// </summary>
public class StringReaderParam
{
   private IStringLibraryReader m_reader;
   private StringLibrary m_library;
   private object[] m_params;

   public StringReaderParam(IStringLibraryReader a_reader, StringLibrary a_library, params object[] a_params)
   {
      m_reader = a_reader;
      m_library = a_library;
      m_params = a_params;
   }

   public IStringLibraryReader Reader
   {
      get { return m_reader; }
   }

   public StringLibrary Library
   {
      get { return m_library; }
   }

   public object[] Params
   {
      get { return m_params; }
   }
}
