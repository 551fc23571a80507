using System;
using System.Windows.Forms;

namespace DockingE2.General
{
    public class ClsOther
    {
        /// <summary>The first form of type FormType that Owner owns, or null.</summary>
        public Form GetOwnedFormByType(Form Owner, Type FormType)
        {
            foreach (Form Owned in Owner.OwnedForms)
            {
                if (Owned.GetType() == FormType)
                    return Owned;
            }
            return null;
        }
    }
}
