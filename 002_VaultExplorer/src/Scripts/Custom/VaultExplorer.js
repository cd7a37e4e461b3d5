var vaultExplorer = vaultExplorer || {};
