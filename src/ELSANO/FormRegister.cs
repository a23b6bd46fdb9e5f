/*
 * Two static dictionaries map each form type to its prefab name and back. Register fills them once
 * and returns early if any entry exists; RegisterForm throws on a duplicate type or name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ELSANO
{
	/// <summary>
	/// 界面类型
	/// </summary>
	public class FormRegister
	{
		public static Dictionary<FormType, string> mapFormNameType = new Dictionary<FormType, string>();
		public static Dictionary<string, FormType> mapFormNameStr = new Dictionary<string, FormType>();

		public static void Register()
		{
			if (mapFormNameType.Count > 0)
				return;
			RegisterForm(FormType.FORM_TYPE_LOGIN,"LoginView");//登录
		}

		public static void RegisterForm(FormType formType, string formName)
		{
			mapFormNameType.Add(formType, formName);
			mapFormNameStr.Add(formName, formType);
		}

	}
}
