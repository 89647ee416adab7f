/*
 * Carries one payee role's number and name from the tsbPayeeRole table.
 */
namespace tsbPayeeRoleT.Domain.DTOs
{
    /// <summary>
    /// 受款人類別
    /// </summary>
    public class tsbPayeeRoleDTO
    {
        public string tsbPayeeRoleNo { get; set; }
        public string tsbPayeeRoleName { get; set; }
    }
}
