// Stand-in for SharePoint, the host: only the web part base class and the TextField control
// that the web part uses, so that it builds and renders under Mono.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.SharePoint.WebPartPages
{
    public class WebPart : System.Web.UI.WebControls.WebParts.WebPart
    {
        /// <summary>
        /// Mono's Part hides Control.Controls behind a detached collection; this returns the real one.
        /// </summary>
        public override ControlCollection Controls
        {
            get { return ((Control)this).Controls; }
        }

        /// <summary>
        /// Mono's WebPart.Direction throws while the part renders.
        /// </summary>
        public override ContentDirection Direction
        {
            get { return ContentDirection.NotSet; }
        }
    }
}

namespace Microsoft.SharePoint.WebControls
{
    public class TextField : TextBox
    {
        public string FieldName { get; set; }

        public object Value { get; set; }
    }
}
