Profile of the program MasterTool Safety (part 196) for the stand-in host: the file name is the profile name.
