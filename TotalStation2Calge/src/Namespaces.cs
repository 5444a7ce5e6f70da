// Namespaces of the larger program that RegistrationDialog imports; nothing of theirs is used in this part
namespace CompensaMisure.BlockOutliers { }
namespace ConsoleApp2.GIS { }
