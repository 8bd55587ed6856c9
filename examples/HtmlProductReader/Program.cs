/*
 * Loads the HTML DANFE page named by the first argument and takes one product through
 * HTMLReader.GetProd, by zero-based index from the second argument or 0 when it is absent. It
 * prints that product's ICMS, IPI, PIS and COFINS figures, one tax per line.
 */
using System;
using System.IO;
using MountingXmlFromHTML;

// Usage: HtmlProductReader <danfe.html> [product index, from 0]
var product = new HTMLReader(File.ReadAllText(args[0])).GetProd(args.Length > 1 ? int.Parse(args[1]) : 0);

Console.WriteLine($"ICMS   BC {product.IcmsCol_1_2}  aliquota {product.IcmsCol_2_2}  valor {product.IcmsCol_3_2}");
Console.WriteLine($"IPI    BC {product.ImpostoBaseDeCalculo}  aliquota {product.ImpostoAliquota}  valor {product.ImpostoValorIPI}  CST {product.ImpostoCST}");
Console.WriteLine($"PIS    BC {product.PisBaseDeCalculo}  aliquota {product.PisAliquota}  valor {product.PisValorDoPis}");
Console.WriteLine($"COFINS BC {product.CofinsBaseDeCalculo}  aliquota {product.CofinsAliquota}  valor {product.CofinsValor}");
