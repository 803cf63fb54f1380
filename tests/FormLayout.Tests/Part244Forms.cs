using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Store;

namespace FormLayout.Tests
{
    public partial class FormLayoutTests
    {
        static IEnumerable<Func<Control>> Forms244()
        {
            // The store view opens the dialog on the products of an order.
            yield return () => new InstallAndLicenseDialog(new List<Product> { new Product("TICKET-1", "Product", "http://localhost/product.package") });
            yield return () => new OptionControl();
        }
    }
}
