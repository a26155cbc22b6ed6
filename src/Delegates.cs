/***********************************************
  * Delegates
  ***********************************************/


/// <summary>
/// Call-back signatures shared by the benchmark and the number increment.
/// </summary>
public class Delegates
{
	public delegate void FunctionCallBackBenchmark(bool _bEnded);
	public delegate void FunctionCallBoolValue(bool _bValue);
	public delegate void FunctionCallStringValue(string _sValue);
}
