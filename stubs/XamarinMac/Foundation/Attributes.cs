// Stand-in for Xamarin.Mac's Foundation attributes: they only carry the names the nib loader looks up.
using System;

namespace Foundation
{
	/// <summary>
	/// Holds only Name; Xamarin.Mac's RegisterAttribute also has IsWrapper and SkipRegistration.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute() { }
		public RegisterAttribute(string name) { Name = name; }
		public string Name { get; set; }
	}

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
	public class ExportAttribute : Attribute
	{
		public ExportAttribute() { }
		public ExportAttribute(string selector) { Selector = selector; }
		public string Selector { get; set; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class OutletAttribute : ExportAttribute
	{
		public OutletAttribute() { }
		public OutletAttribute(string name) : base(name) { }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ActionAttribute : ExportAttribute
	{
		public ActionAttribute() { }
		public ActionAttribute(string selector) : base(selector) { }
	}
}
