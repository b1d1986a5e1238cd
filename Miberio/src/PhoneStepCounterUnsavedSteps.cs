/*
 * Plain record of an unsaved step count, its user, period and source.
 */
using System;
using SelviTro;

using System.Timers;

namespace Miberio {
public class PhoneStepCounterUnsavedSteps {

  public ulong steps;
  public long user_id;
  public DateTime start_date, end_date;
  public string source;
}
}
