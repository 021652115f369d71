#pragma warning disable 1591

namespace ZensaBex.Droid
{
	/// <summary>
	/// Lớp tĩnh này được sinh tự động bởi Xamarin.Android. Nó CHỨA ID cho tất cả tài
	/// nguyên trong mọi thư mục của một dự án Android.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.1.0.5")]
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
	}
}
#pragma warning restore 1591
