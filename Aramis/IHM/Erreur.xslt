<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="SyntheseErreur.xslt" />
  <xsl:output method="html" encoding="utf-8" indent="yes" />
  <xsl:template match="/">
    <html>
      <body>
        <h2>Rapport des erreurs</h2>
        <xsl:for-each select="*/FICHIER">
          <p>Fichier détaillé : <xsl:value-of select="NomFichier" /></p>
        </xsl:for-each>
        <xsl:if test="*/ERREUR_SYNTHESE">
          <h3>Synthèse des erreurs</h3>
          <table border="1" cellpadding="3">
            <tr><th>Code erreur</th><th>Libellé erreur</th><th>Nombre</th><th>% ligne</th><th>Bloquant</th></tr>
            <xsl:for-each select="*/ERREUR_SYNTHESE">
              <tr>
                <td><xsl:value-of select="Code" /></td>
                <td><xsl:value-of select="Libelle" /></td>
                <td align="right"><xsl:value-of select="NbErreur" /></td>
                <td align="right"><xsl:value-of select="Taux" /></td>
                <td><xsl:if test="Bloquant = 'true'">Oui</xsl:if><xsl:if test="Bloquant != 'true'">Non</xsl:if></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:if>
        <h3>Détail des erreurs</h3>
        <table border="1" cellpadding="3">
          <tr><th>Code erreur</th><th>Libellé erreur</th><th>Enregistrement en erreur</th><th>Bloquant</th><th>Numéro de ligne</th></tr>
          <xsl:for-each select="*/ERREUR">
            <tr>
              <td><xsl:value-of select="CodeControle" /></td>
              <td><xsl:value-of select="NomControle" /></td>
              <td><xsl:value-of select="Erreur" /></td>
              <td><xsl:if test="Bloquant = 'true'">Oui</xsl:if><xsl:if test="Bloquant != 'true'">Non</xsl:if></td>
              <td align="right"><xsl:value-of select="NumeroLigne" /></td>
            </tr>
          </xsl:for-each>
        </table>
        <xsl:apply-templates select="*/RAPPORTS" />
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
