namespace FireFormInterfaces.Forms2023
{
    /// <summary>
    /// The 2023 1099-INT form, as the printers pick it out of the host's list.
    /// </summary>
    public interface I_1099_INT
    {
    }
}
