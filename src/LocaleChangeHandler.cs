/*
 * Callback an LParameter calls with itself whenever its selection changes.
 */
namespace Config
{
  public delegate void LocaleChangeHandler(LParameter sender);
}
