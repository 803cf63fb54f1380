Profile of the program MasterTool IEC XE (part 194) for the stand-in host: the file name is the profile name (product name and version stage).
