namespace Selvotia {
	/// <summary>
	/// Named colors. Color is mutable, so each read gives a new instance.
	/// </summary>
	public static class Colors {
		public static Color Black { get { return new Color(0, 0, 0); } }
		public static Color White { get { return new Color(1, 1, 1); } }
		public static Color Red { get { return new Color(1, 0, 0); } }
		public static Color Green { get { return new Color(0, 1, 0); } }
		public static Color Yellow { get { return new Color(1, 1, 0); } }
		public static Color Magenta { get { return new Color(1, 0, 1); } }
		public static Color Cyan { get { return new Color(0, 1, 1); } }
	}
}
