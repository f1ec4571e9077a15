using System.Collections.Generic;

namespace PribeVik.Application.Ten.Services.Dtos
{
    /// <summary>
    /// Navbar configuration settings
    /// </summary>
    public class NavbarConfigDto
    {
        /// <summary>Hidden</summary>
        public bool? Hidden { get; set; }

        /// <summary>Navbar type</summary>
        public string Type { get; set; }

        /// <summary>Background gradient key</summary>
        public string Background { get; set; }

        /// <summary>Use custom background color</summary>
        public bool? CustomBackgroundColor { get; set; }

        /// <summary>Background color when custom is enabled</summary>
        public string BackgroundColor { get; set; }
    }

    /// <summary>
    /// Footer configuration settings
    /// </summary>
    public class FooterConfigDto
    {
        /// <summary>Hide footer completely</summary>
        public bool? Hidden { get; set; }

        /// <summary>Footer type: Static or Sticky</summary>
        public string Type { get; set; }

        /// <summary>Background gradient key</summary>
        public string Background { get; set; }

        /// <summary>Use custom background color</summary>
        public bool? CustomBackgroundColor { get; set; }

        /// <summary>Background color when custom is enabled</summary>
        public string BackgroundColor { get; set; }
    }

    /// <summary>
    /// Layout configuration for theme
    /// </summary>
    public class LayoutConfigDto
    {
        /// <summary>Skin type: Default or Bordered</summary>
        public string Skin { get; set; }

        /// <summary>Layout type: Vertical or Horizontal</summary>
        public string Type { get; set; }

        /// <summary>Page animation type</summary>
        public string Animation { get; set; }

        /// <summary>Menu configuration</summary>
        public MenuConfigDto Menu { get; set; }

        /// <summary>Navbar configuration</summary>
        public NavbarConfigDto Navbar { get; set; }

        /// <summary>Footer configuration</summary>
        public FooterConfigDto Footer { get; set; }

        /// <summary>Enable local storage for theme persistence</summary>
        public bool? EnableLocalStorage { get; set; }

        /// <summary>Show customizer panel</summary>
        public bool? Customizer { get; set; }

        /// <summary>Show scroll-to-top button</summary>
        public bool? ScrollTop { get; set; }

        /// <summary>Show buy now button</summary>
        public bool? BuyNow { get; set; }
    }

    /// <summary>
    /// Response DTO for theme configuration
    /// </summary>
    public class GetThemeConfigurationResponseDto
    {
        /// <summary>Configuration ID</summary>
        public long? Id { get; set; }

        /// <summary>Tenant ID</summary>
        public long? TenantId { get; set; }

        /// <summary>App configuration (display name, mode)</summary>
        public AppConfigDto App { get; set; }

        /// <summary>Layout configuration</summary>
        public LayoutConfigDto Layout { get; set; }

        /// <summary>Is this configuration active?</summary>
        public bool? IsActive { get; set; }

        /// <summary>Created date</summary>
        public DateTime? CreatedDate { get; set; }

        /// <summary>Modified date</summary>
        public DateTime? ModifiedDate { get; set; }
    }

    /// <summary>
    /// Request DTO for updating theme configuration
    /// </summary>
    public class UpdateThemeConfigurationRequestDto
    {
        /// <summary>App configuration (display name, mode)</summary>
        public AppConfigDto App { get; set; }

        /// <summary>Layout configuration</summary>
        public LayoutConfigDto Layout { get; set; }
    }

    /// <summary>
    /// Response DTO for updating theme configuration
    /// </summary>
    public class UpdateThemeConfigurationResponseDto
    {
        /// <summary>Configuration ID</summary>
        public long? Id { get; set; }

        /// <summary>Tenant ID</summary>
        public long? TenantId { get; set; }

        /// <summary>Success</summary>
        public bool? IsSuccess { get; set; }

        /// <summary>Message</summary>
        public string Message { get; set; }

        /// <summary>Errors</summary>
        public List<string> Errors { get; set; }
    }
}
