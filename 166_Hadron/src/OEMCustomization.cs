/*
 * Answers lookups of customized values by a section and a key, passing both to one
 * CustomizationValues table that the constructor creates and that serves every call. GetValue
 * returns the stored object, and HasValue only reports whether the pair is present.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics.CodeAnalysis;
using System.CodeDom;
using System.Security.Cryptography;
using CodeBase;
using CodeBase.OemCustomizations;

namespace Hadron
{
	[TypeGuid("2B9A836D-C5DA-4926-BA1D-19E4BB8BE334")]
	public class OemCustomization : IOEMCustomizationProvider
	{
		/// <summary>
		/// Built once per instance and only read afterwards; both lookups go through it.
		/// </summary>
		readonly CustomizationValues _customizationValues;

		/// <summary>
		/// 3S的外部特性化部件接口的实现类
		/// 外部应用程序要使用插件dll内部特性化过的信息时，必须通过此实例化的类实现以下方法访问，
		/// </summary>
		public OemCustomization()
		{
			_customizationValues = new CustomizationValues();
		}

		/// <summary>
		/// 由stSection和stKey从一个表中获取相应的值，如：stSection:Options:Text表示获取字体，stKey：Document Window Font
		/// 表示获得ElreVia智能文本文档编辑器的文本字体；stSection:Options:Fonts表示获取特性化的文本字体的表名，stKey ：Std表示
		/// 获得字体的名称
		/// </summary>
		/// <param name="stSection">表示从哪个表中读取数据</param>
		/// <param name="stKey">表示从那个表中得到相应的key的值</param>
		/// <returns></returns>
		[SuppressMessage(
			"StyleCop.CSharp.SpacingRules",
			"SA1000:KeywordsMustBeSpacedCorrectly",
			Justification = "TODO: Fix and remove this when possible")]
		public object GetValue(string stSection, string stKey)
		{
			object value = null;

			// When the pair is absent, TryGetValue's output is not used and the method returns
			// null itself, so a null result can also mean a stored null.
			if (_customizationValues.TryGetValue(stSection, stKey, out value))
			{
				return value;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// 由输入的section和key判断CustomizationValues集合是否包含指定的元素
		/// </summary>
		/// <param name="stSection">集合的section值</param>
		/// <param name="stKey">集合的key值</param>
		/// <returns></returns>
		[SuppressMessage(
			"StyleCop.CSharp.SpacingRules",
			"SA1000:KeywordsMustBeSpacedCorrectly",
			Justification = "TODO: Fix and remove this when possible")]
		public bool HasValue(string stSection, string stKey)
		{
			// Reports presence only, so a pair stored with a null value still gives true here
			// while GetValue returns null.
			if (_customizationValues.Contains(stSection, stKey))
			{
				return true;
			}

			return false;
		}
	}
}
