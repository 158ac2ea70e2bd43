namespace Calterel.Gui.Controller
{
  /**
   * \brief  Delivers a controller callback (id "<Screen>.<Category>.<Status>", data) on the UI thread.
   */
  public delegate void ControllerCallback(string id, string data);
}
