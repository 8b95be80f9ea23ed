/*
 * Message filter modes; nonzero values are distinct powers of two.
 */
using LansaLor.SMSManager.Data;

namespace LansaLor.SMSManager.Business
{
  public enum DisplayMode
  {
    All = 0,
    Due = 1,
    Next = 2,
    Others = 4,
    Sent = 8
  }
}
