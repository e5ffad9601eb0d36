/*
 * Stores a caption string and a method-name string as plain get/set properties, with no
 * validation.
 */
namespace BRITEVEX
{
  public class ExtendSubBarItem
  {
    private string _caption;
    public string Caption
    {
      get { return _caption; }
      set { _caption = value; }
    }

    private string _methodname;

    public string MethodName
    {
      get { return _methodname; }
      set { _methodname = value; }
    }

    /// <summary>
    /// Both properties stay null until they are assigned.
    /// </summary>
    public ExtendSubBarItem()
    { }
  }
}
