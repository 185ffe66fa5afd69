// Stand-in for the licence library's License namespace (the real library is outside code that
// can't be had). It always refuses: only ActiveState is active, and nothing here hands it out.
// No key, flag, setting or date passes the check; tests create an ActiveState themselves.

namespace License
{
    /// <summary>
    /// The current licence state.
    /// </summary>
    public abstract class LicenseStateComponent
    {
        public abstract bool IsActive();
    }

    /// <summary>
    /// An active licence. The reader never returns it; tests hand it to the modules themselves.
    /// </summary>
    public class ActiveState : LicenseStateComponent
    {
        public override bool IsActive()
        {
            return true;
        }
    }

    /// <summary>
    /// No licence: what the reader always returns.
    /// </summary>
    public class InactiveState : LicenseStateComponent
    {
        public override bool IsActive()
        {
            return false;
        }
    }

    /// <summary>
    /// A licensed product, known by its id.
    /// </summary>
    public class Product
    {
        public string Id { get; }

        public Product(string id)
        {
            Id = id;
        }
    }

    public class ZWToolbox : Product
    {
        public ZWToolbox() : base("ZWToolbox") { }
    }

    /// <summary>
    /// A product version.
    /// </summary>
    public abstract class Ver
    {
        public int Year { get; }

        protected Ver(int year)
        {
            Year = year;
        }
    }

    public class Ver2024 : Ver { public Ver2024() : base(2024) { } }
    public class Ver2025 : Ver { public Ver2025() : base(2025) { } }
    public class Ver2026 : Ver { public Ver2026() : base(2026) { } }
    public class Ver2027 : Ver { public Ver2027() : base(2027) { } }

    /// <summary>
    /// An application (product and version) whose licence is read. It has no member named
    /// License, so License.ZWToolbox still names the class inside its subclasses.
    /// </summary>
    public abstract class Apka
    {
        public Product Product { get; }
        public Ver Version { get; }

        protected Apka(Product product, Ver version)
        {
            Product = product;
            Version = version;
        }
    }
}
