/*
 * Maps each CommandSection on the layout root to an integer key, then copies every control
 * assignment held by RatS3Interface.Instance into the section with that key, setting its band,
 * role and directional axis.
 */
namespace RATS3.Pages.Programming
{
    using Pr0fileEditorForms;
    using System.Collections.Generic;
    using Saitek.ProfileControl;
    using System.Windows.Controls;

    public partial class Page1 : UserControl
    {
        public Page1()
        {
            this.InitializeComponent();

            m_sections = new Dictionary<int, CommandSection>();
            m_sectionList = new List<CommandSection>();

            foreach (var control in LayoutRoot.Children)
            {
                if (control is CommandSection)
                {
                    CommandSection section = control as CommandSection;
                    // Each section's Tag must be a string holding an integer. A missing or
                    // non-numeric tag throws, and so do two sections with the same number.
                    m_sections.Add(int.Parse((string)section.Tag), section);
                }
            }

            foreach (var assignment in RatS3Interface.Instance.ControlAssignments)
            {

                // An assignment key with no matching section throws KeyNotFoundException.
                var section = m_sections[assignment.Key];
                section.Band = (uint)assignment.Value.Band;
                section.Role = assignment.Value.Role;
                section.DirectionalAxis = assignment.Value.DirectionalAxis;               
            }            
            
        }

        private Dictionary<int, CommandSection> m_sections;
        private List<CommandSection> m_sectionList;
    }
}
