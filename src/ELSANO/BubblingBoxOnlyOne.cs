/*
 * Form that reports FORM_TYPE_BUBBLINGBOXONLYONE as its type; WaitExc is a coroutine that yields a
 * single 1.8 second wait and then ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace ELSANO
{
    public class BubblingBoxOnlyOne : Form
    {
        public override FormType GetFormType()
        {
            return FormType.FORM_TYPE_BUBBLINGBOXONLYONE;
        }

        public void ShowBox(string tips, Color color, bool isShowTips1 = true)
        {
        }

        public IEnumerator WaitExc(bool isShowTips1)
        {
            yield return new WaitForSeconds(1.8f);
        }

        public void SetTips(string tips)
        {
        }
    }
}
