/*
 * Carries a block definition's handle, name and explodable flag as plain values; only this
 * assembly can set them.
 */
namespace BM.Model
{
    public class BM_DefinitionDTO
    {
        public string Handle { get; internal set; }
        public string Name { get; internal set; }
        public bool Explodable { get; internal set; }

        public BM_DefinitionDTO(string handle, string name, bool explodable)
        {
            this.Handle = handle;
            this.Name = name;
            this.Explodable = explodable;
        }
    }
}
