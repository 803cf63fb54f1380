// Written for this build: the executors name the pages' models, which the pages' designer code places in ConfigPages.
global using PELTELOR.ElreVia.TestDrvTestReport.ConfigPages;
