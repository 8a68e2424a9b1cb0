/*
 * Holds one LED zone's red, green and blue channel bytes as bindable properties. Each setter hands
 * its field and property name to the base class's Set, so bindings on R, G and B, such as the
 * colour converter's, can follow each edit.
 */
namespace RATS3.ViewModels
{
    using Saitek.WPF_ControlLib.MVVM;

    /// <summary>
    /// One LED zone's colour as the pages edit it.
    /// </summary>
    public class ColourViewModel : ViewModelBase
    {
        private byte m_r;
        private byte m_g;
        private byte m_b;

        public byte R
        {
            get { return this.m_r; }
            set { this.Set("R", ref this.m_r, value); }
        }

        public byte G
        {
            get { return this.m_g; }
            set { this.Set("G", ref this.m_g, value); }
        }

        public byte B
        {
            get { return this.m_b; }
            set { this.Set("B", ref this.m_b, value); }
        }
    }
}
