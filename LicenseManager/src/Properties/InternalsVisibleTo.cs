// Written for this build: the part's tests reach its internal classes (the borrow manager, the licence context).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("152_LicenseManager.Tests")]
