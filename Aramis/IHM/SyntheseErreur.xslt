<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes" />
  <xsl:key name="donnees" match="DATA_RAPPORT" use="CodeRapport" />
  <xsl:template match="/">
    <html>
      <body>
        <h2>Synthèse des erreurs</h2>
        <xsl:apply-templates select="*/RAPPORTS" />
      </body>
    </html>
  </xsl:template>
  <xsl:template match="RAPPORTS">
    <h3>Rapport <xsl:value-of select="NumRapport" /> - <xsl:value-of select="Description" /></h3>
    <table border="1" cellpadding="3">
      <tr>
        <xsl:for-each select="Col1Nom | Col2Nom | Col3Nom | Col4Nom"><xsl:if test=". != ''"><th><xsl:value-of select="." /></th></xsl:if></xsl:for-each>
      </tr>
      <xsl:for-each select="key('donnees', NumRapport)">
        <tr>
          <xsl:for-each select="Col1Valeur | Col2Valeur | Col3Valeur | Col4Valeur"><td><xsl:value-of select="." /></td></xsl:for-each>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
